/*
 * Start claims the first nonempty tooltip among three AIDirector statics, copies it and clears the
 * static. Clicking the object then opens a shared popup, fills in its description and records the
 * level number in a static. changeScene loads the scene named by the first comma-separated field
 * of that level's string. It also stores the whole string in pickedLevel so the next scene can
 * read it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using TMPro;
using UnityEngine.UI;

public class LevelTransfer : MonoBehaviour
{
    [SerializeField] private Canvas popup;
    [SerializeField] private Button continueButton;

    // pick up the level string from the AIDirector
    // set the level and load the proper scene
    private bool isLevel1;
    /// <summary>
    /// At most one of the three flags becomes true, and only in Start.
    /// </summary>
    private bool isLevel2;
    private bool isLevel3;
    private string tooltip1 = "";
    private string tooltip2 = "";
    private string tooltip3 = "";
    /// <summary>
    /// Static, so the value survives the scene load that changeScene starts.
    /// </summary>
    public static string pickedLevel = "";
    /// <summary>
    /// Static and shared by every instance, so it holds the level of whichever object was clicked
    /// last.
    /// </summary>
    public static int selectedToolTipLevel = 1;
    // maps the name of the puzzle to the preset scene in unity
    private Dictionary<string, string> sceneLookup = new Dictionary<string, string>(){
        {"DragAndDrop.txt", "DragAndDrop"},
        {"Matching.txt", "Matching"}
    };

    // runs when the lessons are picked and sets the button to active if there is text to show (and text on a popup as well)
    void Start()
    {
        isLevel1 = false;
        isLevel2 = false;
        isLevel3 = false;
        // Clears a level picked on an earlier visit, since only changeScene sets it again.
        pickedLevel = "";
        // Each tooltip is cleared as it is claimed, so the next instance's Start takes the
        // following nonempty one. If all three are empty, no flag is set and clicks do nothing.
        if(AIDirector.level1TooltipInfo != "") {
            isLevel1 = true;
            tooltip1 = AIDirector.level1TooltipInfo;
            AIDirector.level1TooltipInfo = "";
        } else if(AIDirector.level2TooltipInfo != "") {
            isLevel2 = true;
            tooltip2 = AIDirector.level2TooltipInfo;
            AIDirector.level2TooltipInfo = "";
        }else if(AIDirector.level3TooltipInfo != "") {
            isLevel3 = true;
            tooltip3 = AIDirector.level3TooltipInfo;
            AIDirector.level3TooltipInfo = "";
        }

     
        // If several instances share one continue button, each adds a listener. The
        // selectedToolTipLevel check in changeScene then lets only the clicked instance load.
        continueButton.onClick.AddListener(() => {
            changeScene();
        });

    }

    private void OnMouseDown() {

        if(isLevel1) {
           selectedToolTipLevel = 1;
            popup.gameObject.SetActive(true);

            string[] levelInfo = AIDirector.level1.Split(Char.Parse(","));
            string sceneName = sceneLookup[levelInfo[0]];

            // Only direct children of the popup are searched, for one named "Level Description".
            for(int i = 0; i < popup.gameObject.transform.childCount; i++) {
                    GameObject s = popup.gameObject.transform.GetChild(i).gameObject;
               
                if(s.name == "Level Description") {
                    
                    TextMeshProUGUI txt = s.GetComponent<TextMeshProUGUI>();
                    // Do a process data step that replaces commas with commas and space, I just realized I didnt add the space in the text
                    string t_1 = tooltip1.Replace(",", ", ");
                    // With a tooltip of "a,b", the text reads the difficulty line, a newline, then
                    // "a, b".
                    string outputT_1 = "This level is " + AIDirector.level1Difficulty + " difficulty and the subject matter is: \n" + t_1;
                    txt.text = outputT_1;
                }
            }
        } else if(isLevel2) {

            selectedToolTipLevel = 2;
            popup.gameObject.SetActive(true);

            string[] levelInfo = AIDirector.level2.Split(Char.Parse(","));
            string sceneName = sceneLookup[levelInfo[0]];

            for(int i = 0; i < popup.gameObject.transform.childCount; i++) {
                    GameObject s = popup.gameObject.transform.GetChild(i).gameObject;
                if(s.name == "Level Description") {
                    TextMeshProUGUI txt = s.GetComponent<TextMeshProUGUI>();
                    if(txt == null) {
                        Debug.Log("WACK");
                    }
                
                    // Do a process data step that replaces commas with commas and space, I just realized I didnt add the space in the text
                    string t_2 = tooltip2.Replace(",", ", ");
                    string outputT_2 = "This level is " + AIDirector.level2Difficulty + " difficulty and the subject matter is: \n" + t_2;
                    txt.text = outputT_2;
                }
            }
        } else if(isLevel3) {
            selectedToolTipLevel = 3;
            popup.gameObject.SetActive(true);

            string[] levelInfo = AIDirector.level3.Split(Char.Parse(","));
            string sceneName = sceneLookup[levelInfo[0]];

            for(int i = 0; i < popup.gameObject.transform.childCount; i++) {
                    GameObject s = popup.gameObject.transform.GetChild(i).gameObject;
                if(s.name == "Level Description") {
                    TextMeshProUGUI txt = s.GetComponent<TextMeshProUGUI>();
                    string t_3 = tooltip3.Replace(",", ", ");
                    string outputT_3 = "This level is " + AIDirector.level3Difficulty + " difficulty and the subject matter is: \n" + t_3;
                    txt.text = outputT_3;
                }
            }
        }
        
       
    }

    public void changeScene() {

        // Both the flag and the shared level number must match. With levels 1 and 2 on two objects
        // and object 2 clicked last, only object 2 loads its scene.
        if(isLevel1 && selectedToolTipLevel == 1) {
            string[] levelInfo = AIDirector.level1.Split(Char.Parse(","));
            string sceneName = sceneLookup[levelInfo[0]];
            pickedLevel = AIDirector.level1;
            SceneManager.LoadScene(sceneName);
        } else if(isLevel2 && selectedToolTipLevel == 2) {
            string[] levelInfo = AIDirector.level2.Split(Char.Parse(","));
            string sceneName = sceneLookup[levelInfo[0]];
            pickedLevel = AIDirector.level2;
            SceneManager.LoadScene(sceneName);
        }else if(isLevel3 && selectedToolTipLevel == 3) {
            string[] levelInfo = AIDirector.level3.Split(Char.Parse(","));
            string sceneName = sceneLookup[levelInfo[0]];
            pickedLevel = AIDirector.level3;
            SceneManager.LoadScene(sceneName);
        }

    }
}
