using UnityEngine;
using UnityEngine.UI;

public class MatchingSlot : MonoBehaviour
{

    // Awake is called once the game starts, as opposed to start which is called on a spawning/when ready to play callback as well so we need it to only happen once and before it all
    [SerializeField] public int slotNum;
    public Vector2 bottomLeftCorner;
    public Vector2 topLeftCorner;
    public Vector2 topRightCorner;
    public Vector2 bottomRightCorner;

    

    public int matchNum = -1;
    public int currentButtonSlotted = -1;
    public Vector2 leftPoint;
    public Vector2 rightPoint;

    void Awake()
    {
        RectTransform rect = GetComponent<RectTransform>();
        Vector3[] rectCorners = new Vector3[4];
        rect.GetWorldCorners(rectCorners);
        bottomLeftCorner = rectCorners[0];
        topLeftCorner = rectCorners[1];
        topRightCorner = rectCorners[2];
        bottomRightCorner = rectCorners[3];

        // for if these slots need to detect one another like in the connect the dots, we need to know the midpoint of the sides of this old rectangle box
        leftPoint = (topLeftCorner + bottomLeftCorner) / 2;
        rightPoint = (topRightCorner + bottomRightCorner) / 2;
    }

    void Update()
    {
    }
}
