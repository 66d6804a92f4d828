/*
 * At start, projects the player and every POI-tagged object onto the plane through the plane
 * object. It then lays a dotted line of small gray stretched spheres between each projected POI
 * and the projected player.
 */
using System.Collections.Generic;
using UnityEngine;

public class PathMake : MonoBehaviour
{
    [SerializeField] private GameObject player;
    [SerializeField] private GameObject plane;


    void Start()
    {
        GameObject[] POIs = GameObject.FindGameObjectsWithTag("POI");
        

        Vector3 playerPos = player.transform.position;
        List<Vector3> POIPos = new List<Vector3>();
        for (int i = 0; i < POIs.Length; i++)
        { 
            POIPos.Add(POIs[i].transform.position);
        }

        // projects to planes
        Vector3 player_proj = projPlane(playerPos, plane.transform);
        List<Vector3> POIproj = new List<Vector3>();

        for (int i = 0; i < POIs.Length; i++)
        {
            Vector3 currentProj = projPlane(POIPos[i], plane.transform);
            POIproj.Add(currentProj);
        }

        for (int i = 0; i < POIs.Length; i++)
        {
            float marchDistance = Vector3.Distance(player_proj, POIproj[i]);
            // The distance is truncated before integer division by 2, so 9.7 gives 4. The count
            // never drops below 3.
            int dotNum = Mathf.Max(3, (int)marchDistance / 2);
            // Dots sit at fractions (j+1)/dotNum of the way from the POI, leaving out both ends. A
            // dotNum of 4 gives dots at 1/4, 1/2 and 3/4.
            for (int j = 0; j < dotNum - 1; j++)
            {
                Vector3 vector_Point = player_proj - POIproj[i];
                Vector3 dotDistance = (vector_Point / dotNum) * (j + 1);
                GameObject dot = GameObject.CreatePrimitive(PrimitiveType.Sphere);
                dot.transform.localScale = new Vector3(0.2f, 0.2f, 0.4f);
                dot.transform.rotation = plane.transform.rotation;
                // Points the sphere's z axis, scaled 0.4, along the path, so each dot stretches
                // along the line.
                dot.transform.forward = vector_Point; //This aligns the spheres so we can have nice blocks
                dot.GetComponent<Renderer>().material.SetColor("_Color", Color.gray);
                dot.transform.position = POIproj[i] + dotDistance;
            }
        }
    

    }

    /// <summary>
    /// ProjectOnPlane removes the component along the plane normal. Adding the plane position's
    /// distance along that normal then moves the point onto the plane itself.
    /// </summary>
    private Vector3 projPlane(Vector3 pos, Transform planeUp) {
        return Vector3.ProjectOnPlane(pos, planeUp.up) + Vector3.Dot(planeUp.position, planeUp.up) * planeUp.up;
    }
}
