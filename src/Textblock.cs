/*
 * Lets the player drag an answer block with the mouse onto one target slot. A press starts the
 * drag, and Update then moves the block with the cursor. Release within 5 units snaps the block
 * onto the slot and sets placed. The next Update reports the block's number to the manager, which
 * accepts it or calls resetBlock.
 */
using UnityEngine;

public class Textblock : MonoBehaviour
{
    [SerializeField]
    private AudioSource source;

    [SerializeField]
    private AudioClip pickUpClip;

    [SerializeField]
    private AudioClip dropClip;
    
    private bool dragging = false;

    private bool placed = false;

    private float transparency;

    private Vector2 offset;

    private Vector2 originalPosition;

    [SerializeField]
    private PuzzleSlot slot;

    [SerializeField]
    private PuzzleManager manage;


    void Start()
    {
        //store original position
        originalPosition = transform.position;

        //store original transparency
        transparency = slot.GetComponent<SpriteRenderer>().color.a;
    }

    void Update()
    {
        //fade in/out
        if (placed){
            // Restores the slot's stored alpha, undoing the drag highlight.
            slot.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, transparency);
            //verify answer
            int selected = int.Parse(this.name.Substring(this.name.Length-1));
            // The number is the last character of the object's name, so Textblock3 reports 3;
            // names must end in one digit.
            manage.dragAndDropPlaced(selected, this);
            // Cleared so each drop is reported only once.
            placed = false;

        } else {
            // While dragging within 5 units the slot dims to half alpha; at exactly 5 neither
            // branch runs.
            if (dragging && Vector2.Distance(transform.position, slot.transform.position) < 5f) {
            slot.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0.5f);
            } else if (dragging && Vector2.Distance(transform.position, slot.transform.position) > 5f) {
                //dragging --> snap back to original transparency
            slot.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, transparency);
            }
        }

        //drag based on pos
        if (!dragging) return;

        var mousePos = getMousePos();
        
        //move
        transform.position = mousePos - offset;
        return;
    }

    /// <summary>
    /// The offset keeps the grabbed point of the block under the cursor during the drag.
    /// </summary>
    void OnMouseDown() {
        //set drag status
        dragging = true;

        //play audio
        source.PlayOneShot(pickUpClip);

        //calculate correct offset
        offset = getMousePos() - (Vector2)this.transform.position;
    }
    

    void OnMouseUp() {
        //check for distance placement
        if (Vector2.Distance(transform.position, slot.transform.position) < 5f) {
            //snap view
            transform.position = slot.transform.position;
            //drag false
            dragging = false;
            //placed true
            placed=true;
        } else {
            resetBlock();
        }

    }

    Vector2 getMousePos() {
        return Camera.main.ScreenToWorldPoint(Input.mousePosition);
    }

    /// <summary>
    /// Also called by the manager after a wrong answer, sending the block back to where it started.
    /// </summary>
    public void resetBlock(){
        transform.position = originalPosition;
        dragging = false;
        placed = false;
        source.PlayOneShot(dropClip);
    } 

}
