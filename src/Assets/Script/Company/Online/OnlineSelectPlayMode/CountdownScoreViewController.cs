/*
 * Shows both players' names and live scores during a countdown match. Names are set once in Start
 * from the stored username and the paired competitor. Scores are pushed in from outside through
 * setPlayerScore and setCompetitorScore.
 */
using UnityEngine;
using UnityEngine.UI;

public class CountdownScoreViewController : MonoBehaviour
{
    public Text playerName;
    public Text playerScore;
    public Image playerAvatar;
    public Text competitorName;
    public Text competitorScore;
    public Image competitorAvatar;
    // Start is called before the first frame update
    void Start()
    {
        playerName.text = FOnUsername.getUsername();
        competitorName.text = OnlineLoadingCommunicate.pairedInformation.competitorName;
    }

    public void initContent()
    {
        
    }

    public void setPlayerScore(int score)
    {
        playerScore.text = score.ToString();
    }

    public void setCompetitorScore(int score)
    {
        competitorScore.text = score.ToString();
    }
}
