using UnityEngine;
using UnityEngine.UI;

public class MainMenuResetData : MonoBehaviour
{
    //resets the data of the player (voids save file) and sets it to nointeractable
    public void resetGame() {
        DataPacker.resetPlayerData();
        gameObject.GetComponent<Button>().interactable = false;
    }
}
