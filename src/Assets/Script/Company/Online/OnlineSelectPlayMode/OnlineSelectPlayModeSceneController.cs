/*
 * Opens the select-play-mode scene. If the stored username is empty or whitespace, the name popup
 * runs first, and the chosen name is saved before the mode view, top player list and player record
 * are shown. Otherwise those three are shown at once. The back button returns to the start menu.
 */
using UnityEngine;
using UnityEngine.UI;

public class OnlineSelectPlayModeSceneController : MonoBehaviour
{
    public OnlineSelectNameController selectNameView;
    public OnlineSelectModeController selectModeView;
    public OnlinePlayerRecordController playerRecord;
    public OnlineTopPlayerController topPlayer;
    // Start is called before the first frame update
    void Start()
    {
        if(FOnUsername.getUsername().Trim().Length == 0)
        {
            selectNameView.startPopup(delegate (string name)
            {
                FOnUsername.setUsername(name);
                selectModeView.show();
                topPlayer.gameObject.SetActive(true);
                playerRecord.gameObject.SetActive(true);
            });
        }
        else
        {
            selectModeView.show();
            topPlayer.gameObject.SetActive(true);
            playerRecord.gameObject.SetActive(true);
        }
    }

    public void backButton()
    {
        SceneManager.startMenu();
    }
}
