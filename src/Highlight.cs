/*
 * Grays out an object and every child renderer below it while the mouse is over it, then restores
 * the earlier colors when the mouse leaves. Both recursive walks share one dictionary that stores
 * each original color under the object's instance ID.
 */
using System.Collections.Generic;
using UnityEngine;

public class Highlight : MonoBehaviour
{
    private Color startcolor;
    private Dictionary<int, Color> colorDict = new Dictionary<int, Color>();
    void OnMouseEnter()
    {
        recurseHighlight(this.gameObject);
    }

    private void recurseHighlight(GameObject g){
        
        for (int i = 0; i < g.transform.childCount; i++) {
            Transform t_child = g.transform.GetChild (i);
            recurseHighlight(t_child.gameObject);
        }

        if(g.GetComponent<Renderer>() != null) {
    
            // Only the first color seen is stored. Because Add would throw on a repeated key, the
            // check stops a second hover from failing or saving gray as the original.
            if (!colorDict.ContainsKey(g.GetInstanceID()))
             {
                 colorDict.Add (g.GetInstanceID(), g.GetComponent<Renderer>().material.color);
             }
            g.GetComponent<Renderer>().material.color = Color.gray;
        }
    }
    
    private void recurseUnhighlight(GameObject g){
        
        for (int i = 0; i < g.transform.childCount; i++) {
            Transform t_child = g.transform.GetChild (i);
            recurseUnhighlight(t_child.gameObject);
        }

        if(g.GetComponent<Renderer>() != null) {

            g.GetComponent<Renderer>().material.color = colorDict[g.GetInstanceID()];
        }
    }

    void OnMouseExit()
    {
        recurseUnhighlight(this.gameObject);
    }
}
