using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelHelpMenu : MonoBehaviour
{

    [SerializeField] private GameObject HelpMenu;

    public void showMenu()
    {
        HelpMenu.SetActive(true);
        Time.timeScale = 0f;

    }

    public void resumeLevel()
    {
        HelpMenu.SetActive(false);
        Time.timeScale = 1f;

    }

    // This is used for the shroom level which is an equalities puzzle in disguise.
    public void openURL() {
        if(PuzzleManager.helpURL != "") {
            Debug.Log(PuzzleManager.helpURL);
            Application.OpenURL(PuzzleManager.helpURL);
        } else {
            Debug.Log("URL was Empty");
        }
    }
    
}
