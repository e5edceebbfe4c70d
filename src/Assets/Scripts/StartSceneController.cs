/*
 * Runs the start menu. On start it shows ads and writes the localized best-score label. Its button
 * handlers load the game modes, open rating, more-games and the coin shop. Escape quits the
 * application.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class StartSceneController : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        GlobalFunction.showAds(true);

        // The label reads as the translated "SSBestScore" text, a colon and the saved best score,
        // e.g. "Best score: 120".
        GameObject.Find("SinglePlayer/Score").GetComponent<Text>().text = GameLanguage.getText("SSBestScore") + ": " + GamePref.getScore().ToString();
        SoundButtonController.isSoundEnable();

        GlobalCoinFunction.ShopCoinInformation coinInformation = ShopCoinPref.item;
        ShopPackageFunction.ShopPackageInfo[] packages = ShopPackageFunction.packageInfo;
    }

    // Update is called once per frame
    void Update()
    {
        // Escape also matches the Android back button, so back quits from this menu.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
        }
    }

    public void playButton()
    {
        SceneManager.playingScene();
    }

    public void twoPlayerButton()
    {
        // The achievement is counted before the scene changes.
        ArchievementList.instance.addPlayTwoPlayerModeArchievement(1);
        SceneManager.twoPlayer();
    }

    public void onlinePlayButton()
    {
        OnlineSceneManager.loadSelectMode();
    }


    public void rateButton()
    {
        GlobalFunction.rateButton();
    }

    public void moreGameButton()
    {
        GlobalFunction.moreGameButton();
    }

    public void shopCoinButton()
    {
        // Uses the first CoinController found in the scene to open the shop.
        GameObject.FindObjectOfType<CoinController>().showWeapons();
    }
}
