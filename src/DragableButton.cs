using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class DragableButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    [SerializeField] private AudioSource source;
    [SerializeField] private AudioClip pickUpClip;
    [SerializeField] private AudioClip dropClip;
    [SerializeField] private AudioClip correctClip;
    [SerializeField] private AudioClip wrongClip;
    [SerializeField] private GameObject[] slotArray;
    [SerializeField] public int buttonNum;
    public int correctMatchButtonNum;

    GameObject[] matchingSlots;

    private bool dragging;

    private Vector2 offset;

    private Vector2 originalPosition;

    private void Start()
    {
        originalPosition = transform.position;
    }

    void Update()
    {
        if (dragging)
        {
            transform.position = getMousePos() - offset;
        }
    }

    public void OnPointerDown(PointerEventData data)
    {
        // original start positoin is in start, this dragging just gets set to true
        matchingSlots = GameObject.FindGameObjectsWithTag("MatchingSlot");
        dragging = true;
        source.volume = 1;
        source.PlayOneShot(pickUpClip);

        offset = getMousePos() - (Vector2)transform.position;
        foreach(GameObject slot in matchingSlots) {
            MatchingSlot matchingSlot = slot.GetComponent<MatchingSlot>();
            if(matchingSlot.currentButtonSlotted == buttonNum) {
                matchingSlot.currentButtonSlotted = -1;
            }
        }
    }

    public void OnPointerUp(PointerEventData data)
    {
        matchingSlots = GameObject.FindGameObjectsWithTag("MatchingSlot");
        if (dragging)
        {
            foreach (GameObject slot in matchingSlots)
            {
                //check for bounding box overlap
                MatchingSlot matchingSlot = slot.GetComponent<MatchingSlot>();
                Vector2 bottomLeft = matchingSlot.bottomLeftCorner;
                Vector2 topRight = matchingSlot.topRightCorner;
                if (getMousePos().x > bottomLeft.x && getMousePos().x < topRight.x && getMousePos().y > bottomLeft.y && getMousePos().y < topRight.y)
                {
                    //restore position to the refence block
                    transform.position = slot.transform.position;
                    // A button already in the slot goes back to its start.
                    foreach (GameObject button in GameObject.FindGameObjectsWithTag("MatchingButtons"))
                    {
                        DragableButton slotted = button.GetComponent<DragableButton>();
                        if (slotted.buttonNum == matchingSlot.currentButtonSlotted) slotted.resetBlock();
                    }
                    matchingSlot.currentButtonSlotted = buttonNum;
                    dragging = false;
                    checkMatch();
                    return;
                }
            }
            resetBlock();
            // set dragging to false because there was no overlap
        }
    }

    // getMousePos() returns mouse position independent of window (the blue thing that moves around lol)
    Vector2 getMousePos()
    {
        return Camera.main.ScreenToWorldPoint(Input.mousePosition);
    }

    public void resetBlock() {
        
        matchingSlots = GameObject.FindGameObjectsWithTag("MatchingSlot");
        transform.position = originalPosition;
        dragging = false;
        // set volume back to normal
        source.volume = 0.3f;
        source.PlayOneShot(dropClip);
        foreach(GameObject slot in matchingSlots) {
            MatchingSlot matchingSlot = slot.GetComponent<MatchingSlot>();
            if(matchingSlot.currentButtonSlotted == buttonNum) {
                matchingSlot.currentButtonSlotted = -1;
            }
        }
    }

    private void checkMatch() {
        // Check if the current block being dragged is in its correct slot
        // If not, play wrong sound
        // If yes play correct sound
        matchingSlots = GameObject.FindGameObjectsWithTag("MatchingSlot");
        foreach (var slot in matchingSlots)
        {
            MatchingSlot matchingSlot = slot.GetComponent<MatchingSlot>();
            foreach(var anotherSlot in matchingSlots) {
                // then check if theres a matching group on the match value, if yes then audio if the button on the correct spot, wrong if not
                MatchingSlot anotherMatchingSlot = anotherSlot.GetComponent<MatchingSlot>();
                if(matchingSlot.currentButtonSlotted == buttonNum && matchingSlot.matchNum == anotherMatchingSlot.slotNum && anotherMatchingSlot.currentButtonSlotted != -1) {
                        // Also check if that second button, which has the coorect match num, is on the same slot correctly
                        if(anotherMatchingSlot.currentButtonSlotted != correctMatchButtonNum) {
                            // play wrong sounds
                            source.volume = 0.3f;
                            source.PlayOneShot(wrongClip); 
                            GameObject[] taggedPuzzleManager = GameObject.FindGameObjectsWithTag("PuzzleManager");
                            PuzzleManager puzzleManager = taggedPuzzleManager[0].GetComponent<PuzzleManager>();
                            puzzleManager.increaseNumWrong();
                           
                        } else {
                            // play correct sounds
                            source.volume = 1;
                            source.PlayOneShot(correctClip);
                            GameObject[] taggedPuzzleManager = GameObject.FindGameObjectsWithTag("PuzzleManager");
                            PuzzleManager puzzleManager = taggedPuzzleManager[0].GetComponent<PuzzleManager>();
                            puzzleManager.checkDoneMatching();
                            return;
                        }   
                }
            }
            
        }
        source.volume = 0.3f;
        source.PlayOneShot(dropClip);
    }
}
