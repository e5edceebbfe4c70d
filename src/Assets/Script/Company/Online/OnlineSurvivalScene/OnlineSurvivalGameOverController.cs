/*
 * Fills the survival-mode results screen and sends its buttons to other scenes. On Start it reads
 * the finish data from the survival scene's singleton controller and fills the labels. It then
 * sets Time.timeScale to 0, freezing all scaled time.
 */
using UnityEngine;
using UnityEngine.UI;

public class OnlineSurvivalGameOverController : MonoBehaviour
{
    public Text title;
    public Text time;
    public Text playerName, playerScore, playerHeadshot;
    public Text competitorName, competitorScore, competitorHeadshot;
    public Text betCoin;
    public Transform betCoinGameObject;
    /// <summary>
    /// Coins won on the bet, set elsewhere; zero or less hides the coin row instead of showing a
    /// number.
    /// </summary>
    public static float totalCoin;
    void Start()
    {
        setValue(OnlineSurvivalSceneController.instance.serverCommunicate.survivalFinishInformation);
        Time.timeScale = 0;
    }

    public void setValue(FOnSurvival.SurvivalFinishInformation gameData)
    {
        // The title uses only the isWinOverall flag, not a comparison of the two alive times.
        if (gameData.isWinOverall)
        {
            title.text = "You win";
        }
        else
        {
            title.text = "You died";
        }

        // The match time is copied from the count-up label's current text rather than computed
        // again.
        time.text = OnlineSurvivalSceneController.instance.countupView.text.text;
        playerName.text = FOnUsername.getUsername();
        // Scores in this mode are seconds survived, shown for both players.
        playerScore.text = gameData.totalAliveSecond.ToString();
        playerHeadshot.text = gameData.totalHeadshot.ToString();
        competitorName.text = OnlineLoadingCommunicate.pairedInformation.competitorName;
        competitorScore.text = gameData.competitorTotalAliveSecond.ToString();
        competitorHeadshot.text = gameData.competitorHeadshot.ToString();

        if (totalCoin <= 0)
        {
            betCoinGameObject.gameObject.SetActive(false);
        }
        else
        {
            betCoin.text = totalCoin.ToString();
        }
    }

    public void replayButton()
    {
        OnlineSceneManager.loadLoading();
    }

    public void homeButton()
    {
        OnlineSceneManager.loadSelectMode();
    }

    public void shareButton()
    {
    }
}
