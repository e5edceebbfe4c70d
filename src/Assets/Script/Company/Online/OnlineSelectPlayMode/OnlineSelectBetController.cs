/*
 * Handles the bet choice. The single bet needs at least 1000 coins and all-in needs more than 0. A
 * valid choice stores the bet type statically and loads the Loading scene, where matchmaking reads
 * it.
 */
using UnityEngine;
using UnityEngine.UI;

public class OnlineSelectBetController : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    public void singleButton()
    {
        if (GamePref.getCoin() < 1000)
            return;
        OnlineLoadingCommunicate.betType = FOnFindCompetitor.FindCompetitorInformation.BetType.Single;
        goLoading();
    }

    public void allinButton()
    {
        if (GamePref.getCoin() <= 0)
            return;
        OnlineLoadingCommunicate.betType = FOnFindCompetitor.FindCompetitorInformation.BetType.All_in;
        goLoading();
    }

    void goLoading()
    {
        OnlineSceneManager.loadLoading();
    }

    public void show()
    {
        gameObject.SetActive(true);
    }
}
