/*
 * Fills the countdown-mode results screen and sends its buttons to other scenes. On Start it reads
 * the finish data held by the countdown scene's singleton controller and fills the title, names,
 * scores and headshot counts. It then freezes game time.
 */
using UnityEngine;
using UnityEngine.UI;

public class OnlineCountdownGameOverController : MonoBehaviour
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
        setValue(OnlineCountdownSceneController.instance.serverCommunicate.countdownFinishInformation);
        // Time.timeScale is global, so scaled time stays frozen until some other code sets it
        // again.
        Time.timeScale = 0;
    }

    public void setValue(FOnCountdown.CountdownFinishInformation gameData)
    {

        // The title comes from comparing the two scores: 5 against 5 gives Draw Match, 6 against 5
        // gives You win, and 4 against 5 gives You lose.
        if (gameData.personalScore == gameData.competitorScore)
        {
            title.text = "Draw Match";
        }
        else if (gameData.personalScore > gameData.competitorScore)
        {
            title.text = "You win";
        }
        else
        {
            title.text = "You lose";
        }

        time.text = CountdownController.secondsToString(OnlineCountdownSceneController.instance.countdownView.duration);
        playerName.text = FOnUsername.getUsername();
        playerScore.text = gameData.personalScore.ToString();
        playerHeadshot.text = gameData.personalHeadshotCount.ToString();
        competitorName.text = OnlineLoadingCommunicate.pairedInformation.competitorName;
        competitorScore.text = gameData.competitorScore.ToString();
        competitorHeadshot.text = gameData.competitorHeadshotCount.ToString();

        if(totalCoin <= 0)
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
