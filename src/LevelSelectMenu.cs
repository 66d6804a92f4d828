/*
 * Shows or hides a popup panel and loads the MainMenu scene when leaving.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelSelectMenu : MonoBehaviour
{
    [SerializeField] private GameObject popup;
  
    public void showMenu()
    {
        popup.SetActive(true);
    }

    public void exitMenu()
    {
        popup.SetActive(false);
       
    }

  

    public void exitGame()
    {
        // Loads the main menu from the lesson select
        SceneManager.LoadScene("MainMenu");

    }
}
