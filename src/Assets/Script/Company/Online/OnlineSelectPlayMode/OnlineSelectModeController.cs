/*
 * Handles the mode choice. Each mode button stores the mode in OnlineLoadingCommunicate, hides
 * this view and shows the bet view, so the mode is always picked before the bet.
 */
using UnityEngine;

public class OnlineSelectModeController : MonoBehaviour
{
    public OnlineSelectBetController selectBetView;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    public void show()
    {
        gameObject.SetActive(true);
    }

    public void hide()
    {
        gameObject.SetActive(false);
    }

    public void Countdown()
    {
        OnlineLoadingCommunicate.mode = FOnFindCompetitor.FindCompetitorInformation.Type.Countdown;
        hide();
        selectBetView.show();
    }

    public void Survival()
    {
        OnlineLoadingCommunicate.mode = FOnFindCompetitor.FindCompetitorInformation.Type.Survival;
        hide();
        selectBetView.show();
    }
}
