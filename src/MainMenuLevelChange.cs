using UnityEngine;
using UnityEngine.SceneManagement;

public class MainMenuLevelChange : MonoBehaviour
{

    // Happens whenever the main menu scene is loaded to reset playerLevels finished
    void Start()
    {
        DataPacker.resetPlayerLevelsFinished();
    }

    // plays the game by loading the scene
    public void play()
    {
        SceneManager.LoadScene("LessonSelect");
    }

    //exits the game
    public void exit()
    {
        Application.Quit();
    }
}
