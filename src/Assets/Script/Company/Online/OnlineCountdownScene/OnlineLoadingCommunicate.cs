/*
 * Starts matchmaking when the loading scene opens and hands off to the match scene once a
 * competitor is paired. Mode and bet type are static so the select screens can set them before
 * this scene loads. The paired information is static so later scenes can read the competitor's
 * name.
 */
using UnityEngine;

public class OnlineLoadingCommunicate : MonoBehaviour
{
    public static FOnFindCompetitor.FindCompetitorInformation.Type mode;
    public static FOnFindCompetitor.FindCompetitorInformation.BetType betType;
    public static FOnFindCompetitor.PairedInformation pairedInformation;
    /// <summary>
    /// Passed by ref so findCompetitor can replace it with a cancel action; the empty default lets
    /// a direct invoke run before that happens.
    /// </summary>
    public System.Action _cancelFind = delegate () { };
    void Start()
    {
        FOnFindCompetitor.findCompetitor(new FOnFindCompetitor.FindCompetitorInformation()
        {
            betType = OnlineLoadingCommunicate.betType,
            playMode = OnlineLoadingCommunicate.mode
        },
        delegate (FOnFindCompetitor.PairedInformation info)
        {
            pairedInformation = info;
            // The bet is deducted as soon as pairing succeeds, before the match scene loads.
            GamePref.addCoin(-pairedInformation.betCoin);
            if (mode == FOnFindCompetitor.FindCompetitorInformation.Type.Countdown)
            {
                new OnlineCountdownCommunicate();
                OnlineSceneManager.loadCountdown();
            }
            else
            {
                new OnlineSurvivalCommunicate();
                OnlineSceneManager.loadSurvival();
            }
        },
        delegate ()
        {
            OnlineSceneManager.loadSelectMode();
        }, ref _cancelFind);
    }

    public void cancelFind()
    {
        if (_cancelFind != null)
        {
            _cancelFind.Invoke();
            // Cleared after the first call, so cancelling twice does nothing.
            _cancelFind = null;
        }
    }
}
