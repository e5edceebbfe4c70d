/*
 * Connects the survival match to the server wrapper FOnSurvival. The constructor hands
 * FOnSurvival.StartGame the incoming-event handlers, and passes the outgoing delegates by ref so
 * StartGame can replace their no-op defaults. Incoming events (start, competitor score, finish,
 * disconnect) do not touch the scene directly; they queue work on OnlineSurvivalSequeneAction,
 * which runs it during a later Unity callback. The destroyed flag lets player death or exit be
 * sent only once, and the finish event also sets it.
 */
using UnityEngine;

public class OnlineSurvivalCommunicate{
    public static OnlineSurvivalCommunicate instance;

    private System.Action<FOnSurvival.PlayerAddScoreInformation> addScoreAction;
    private System.Action playerDeadAction;
    private System.Action exitServerAction;

    public float communicateSetupTimeStart = 0f;
    public float communicateSetupTimeFinished = 0f;
    public FOnSurvival.SurvivalStartInformation survivalStartInformation;
    [System.NonSerialized]
    public FOnSurvival.SurvivalFinishInformation survivalFinishInformation;

    private bool destroyed = false;

    public OnlineSurvivalCommunicate(){
        // Drops actions still queued from an earlier match before this one registers its own.
        OnlineSurvivalSequeneAction.clearAll();
        // The scene controller reads this instance in Awake, so this constructor has to run before
        // the survival scene loads.
        instance = this;
		// Real time is used because the scene sets Time.timeScale to 0 during its countdown.
		communicateSetupTimeStart = Time.realtimeSinceStartup;
        System.Action<FOnSurvival.SurvivalStartInformation> startGame = (a) => {
            // Stored right away so the scene's countdown can read countStartSecond; only the score
            // view setup waits for the queue.
            survivalStartInformation = a;
            OnlineSurvivalSequeneAction.addAction(()=>{
                communicateSetupTimeFinished = Time.realtimeSinceStartup;
                OnlineSurvivalSceneController.instance.scoreView.initContent();
            });
        };
        // No-op default, so calls do nothing instead of throwing if StartGame leaves the delegate
        // unchanged.
        addScoreAction = (a) => {};
        System.Action<FOnSurvival.CompetitorScoreInformation> competitorScoreChanged = competitorStateChange;
        playerDeadAction = () => {};
        System.Action<FOnSurvival.SurvivalFinishInformation> survivalFinish = (finishInformation) => {
            OnlineSurvivalSequeneAction.addAction(()=>{
                // Set first, so a later playerDead or playerExit sends nothing once the match has
                // ended.
                destroyed = true;
                int basicCoin = OnlineLoadingCommunicate.pairedInformation.betCoin;
                int totalCoin = 0;
                if(finishInformation.isWinOverall){
                    // Example: with betCoin 100 and headshotRatio 30, the bonus is round(0.7 ×
                    // 100) = 70 and the total is 170. With a ratio of 100 the bonus is 0.
                    int headshotBonus = Mathf.RoundToInt((1f-FOnFindCompetitor.headshotRatio/100f)*basicCoin);
                    totalCoin = basicCoin + headshotBonus;
                    GamePref.addCoin(totalCoin);
                }else{
                    totalCoin = 0;
                }
                survivalFinishInformation = finishInformation;
                // Passed through a static field for the game-over menu, which the scene shows
                // after 2 real seconds.
                OnlineSurvivalGameOverController.totalCoin = totalCoin;
                OnlineSurvivalSceneController.instance.gameOver(2f);
            });
        };
        exitServerAction = () => {};
        FOnSurvival.StartGame(startGame,ref addScoreAction,competitorScoreChanged,ref playerDeadAction,survivalFinish,ref exitServerAction, disconnect);
    }

    public void playerExit(){
        if(destroyed) return;
        destroyed = true;
        exitServerAction();
    }

    public void addScore(bool isHeadshot){
        // A headshot counts as 2 seconds and a normal hit as 1, matching the displayed score in
        // the scene controller.
        addScoreAction(new FOnSurvival.PlayerAddScoreInformation{
            totalSecondAdded = isHeadshot?2:1,
            isHeadshot = isHeadshot
        });
    }

    public void playerDead(){
        if(destroyed) return;
        destroyed = true;
        playerDeadAction();
    }

    private static void competitorStateChange(FOnSurvival.CompetitorScoreInformation competitorScore){
        OnlineSurvivalSequeneAction.addAction(()=>{
            OnlineSurvivalSceneController.instance.scoreView.setCompetitorScore(competitorScore.competitorTotalAliveSecond);
        });
    }

    /// <summary>
    /// backButton calls playerExit, which reports the exit unless destroyed is already set, and
    /// then loads the mode selection.
    /// </summary>
    private static void disconnect(){
        OnlineSurvivalSequeneAction.addAction(()=>{
            OnlineSurvivalSceneController.instance.backButton();
        });
    }
}
