/*
 * Toggles a pause panel, freezing game time with Time.timeScale 0 and restoring it to 1 on resume.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelPauseMenu : MonoBehaviour
{
    [SerializeField] private GameObject PauseMenu;

    public void showMenu()
    {
        PauseMenu.SetActive(true);
        Time.timeScale = 0f;

    }

    public void resumeLevel()
    {
        PauseMenu.SetActive(false);
        Time.timeScale = 1f;
       
    }

    public void exitLevel()
    {
        // Unfreezes time first, because timeScale carries over into the newly loaded scene.
        Time.timeScale = 1f;
        SceneManager.LoadScene("LessonSelect");

    }
}
