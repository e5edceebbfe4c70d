/*
 * Links one online countdown match to the scene. The constructor builds the callbacks, hands them
 * to FOnCountdown.StartGame, and registers itself as the static instance that the scene controller
 * reads in its Awake. It must therefore be constructed before the scene loads. Every incoming
 * callback queues its scene work on OnlineCountdownSequeneAction, so that work runs in a later
 * Unity update rather than inside the callback. The public methods send the player's events
 * through delegates that StartGame receives by ref, and flags make countFinish and playerExit act
 * only once.
 */
using System;
using UnityEngine;

public class OnlineCountdownCommunicate
{
    public static OnlineCountdownCommunicate instance;

    /// <summary>
    /// Starts as a no-op and is passed by ref, so StartGame may assign it; addScore calls whatever
    /// it holds.
    /// </summary>
    Action<FOnCountdown.PlayerAddScoreInformation> onPlayerAddScoreHit;
    Action clientFinishCmd;
    Action playerCountFinishCmd;
    public FOnCountdown.CountdownStartInformation countdownStartInformation;
    [NonSerialized] public FOnCountdown.CountdownFinishInformation countdownFinishInformation;
    bool isPlayerCountFinished;
    bool isGameOver;
    public OnlineCountdownCommunicate()
    {
        // Drops actions still queued from an earlier match before new callbacks can add any.
        OnlineCountdownSequeneAction.clearAll();
        instance = this;
        Action<FOnCountdown.CountdownStartInformation> OnCountdownInitializedCmd = (FOnCountdown.CountdownStartInformation startInformation) =>
        {
            // Stored directly, because the scene controller reads countStartSecond from here when
            // its start countdown ends.
            countdownStartInformation = startInformation;
            OnlineCountdownSequeneAction.addAction(() =>
            {
                OnlineCountdownSceneController.instance.scoreView.initContent();
            });
        };
        onPlayerAddScoreHit = (FOnCountdown.PlayerAddScoreInformation scoreInformation) =>
        {
        };
        Action<FOnCountdown.CompetitorScoreInformation> OnCompetitorScoreUpdateCmd = (FOnCountdown.CompetitorScoreInformation competitorScore) =>
        {
            OnlineCountdownSequeneAction.addAction(() =>
            {
                OnlineCountdownSceneController.instance.scoreView.setCompetitorScore(competitorScore.competitorScore);

            });
        };
        playerCountFinishCmd = () =>
        {
        };
        Action<FOnCountdown.CountdownFinishInformation> OnCountdownFinishedCmd = (FOnCountdown.CountdownFinishInformation finishInformation) =>
        {
            OnlineCountdownSequeneAction.addAction(() =>
            {
                // Setting this first makes a later playerExit return without sending a
                // client-finish command.
                isGameOver = true;
                //économie
                int yourCoin = OnlineLoadingCommunicate.pairedInformation.betCoin;
                int totalCoin = 0;
                // Score difference decides the payout. A tie refunds the bet, a loss pays nothing,
                // and a win pays the bet plus a share reduced by headshotRatio. For example, with
                // a bet of 100 and a headshotRatio of 30, the share is round(0.7 × 100) = 70, so
                // 170 is added.
                int result = finishInformation.personalScore - finishInformation.competitorScore;
                if (result == 0)
                {
                    totalCoin = 0; GamePref.addCoin(yourCoin);
                }
                else if (result > 0)
                {

                    int vs = Mathf.RoundToInt((1f - FOnFindCompetitor.headshotRatio / 100f) * yourCoin);

                    totalCoin = yourCoin + vs;
                    GamePref.addCoin(totalCoin);
                }
                else
                {
                    totalCoin = 0;
                }
                countdownFinishInformation = finishInformation;

                // Read by the game-over menu, which gameOver shows next.
                OnlineCountdownGameOverController.totalCoin = totalCoin;
                //showMenu

                OnlineCountdownSceneController.instance.gameOver();
            });
        };
        clientFinishCmd = () =>
        {
        };

        // The three ref delegates may be replaced by StartGame. The last lambda queues the scene's
        // back button action.
        FOnCountdown.StartGame(OnCountdownInitializedCmd, ref onPlayerAddScoreHit, OnCompetitorScoreUpdateCmd, ref playerCountFinishCmd, OnCountdownFinishedCmd, ref clientFinishCmd, () =>
        {
            OnlineCountdownSequeneAction.addAction(() =>
            {
                OnlineCountdownSceneController.instance.backButton();
            });
        });
    }

    public void countFinish()
    {
        if (isPlayerCountFinished)
            return;
        isPlayerCountFinished = true;
        playerCountFinishCmd();
    }
    public void playerExit()
    {
        if (isGameOver)
            return;
        isGameOver = true;
        clientFinishCmd();
    }

    public void addScore(bool headShot)
    {
        // A headshot is worth 2 points and a body hit 1, the same weighting the scene uses for
        // realScore.
        onPlayerAddScoreHit(new FOnCountdown.PlayerAddScoreInformation() { ScorePointAdded = headShot ? 2 : 1,isHeadshot= headShot });
    }
}
