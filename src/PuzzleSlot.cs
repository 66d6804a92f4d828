/*
 * Plays a completion sound through its audio source when a piece is placed.
 */
using UnityEngine;

public class PuzzleSlot : MonoBehaviour
{
    [SerializeField]
    private AudioSource source;

    [SerializeField]
    private AudioClip completeClip;

    public void placed(){
        source.PlayOneShot(completeClip);
    }

}
