/*
 * Simulates a survival match locally. The static entry makes a persistent GameObject with this
 * component. _StartGame reports a start countdown and writes three delegates into the caller's ref
 * parameters: add player score, competitor-add-score and forced quit. It then schedules competitor
 * score updates every five seconds and a win at 60 seconds. Player and competitor totals live in
 * locals captured by these lambdas, so each finish report carries the totals as they stand when it
 * runs. Whichever finish path runs first destroys the object, which stops all pending coroutines,
 * so no scheduled update or the 60-second win fires after that.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FOnSurvivalSimulation : MonoBehaviour
{

    private void Start()
    {
    }

    public void _StartGame
        (System.Action<FOnSurvival.SurvivalStartInformation> actStart,
        ref System.Action<FOnSurvival.PlayerAddScoreInformation> actAddPlayerScore,
        System.Action<FOnSurvival.CompetitorScoreInformation> actCompetitorUpdateNewScore,
        ref System.Action actCompetitorAddScore,
        System.Action<FOnSurvival.SurvivalFinishInformation> actGameOver,
        ref System.Action actFinishForceByPause,
        System.Action actKnowPlayerHasQuit
        )
    {
        actStart(new FOnSurvival.SurvivalStartInformation()
        {
            countStartSecond = 1f
        });

        int playerScore = 0;
        int playerKill = 0;

        // Each call adds the reported seconds to the score and counts one kill if it was a
        // headshot. For example, two calls of 3 seconds with one headshot leave a score of 6 and 1
        // kill.
        actAddPlayerScore = (item) =>
        {
            playerScore += item.totalSecondAdded;
            playerKill += item.isHeadshot ? 1 : 0;


            print("Push to server: add " + item.totalSecondAdded + " score point and isHeadshot=" + item.isHeadshot);
        };

        int competitorScore = 0;
        int competitorKill = 0;
        // Schedules 36 updates at 0, 5, ... 175 seconds, each adding one to both competitor
        // counters. Updates scheduled after the 60-second finish never run, because that finish
        // destroys the object.
        for (int i = 0; i < 180; i = i + 5)
        {
            delay(() =>
            {
                competitorKill += 1;
                competitorScore += 1;
                actCompetitorUpdateNewScore(new FOnSurvival.CompetitorScoreInformation()
                {
                    competitorWinRound = competitorKill,
                    competitorTotalAliveSecond = competitorScore,
                });
            }, i);
        }

        // Invoking this delegate ends the match as a loss for the player, reporting the captured
        // totals as they stand at that moment.
        actCompetitorAddScore = () =>
        {
            print("Player dead");
            actGameOver(new FOnSurvival.SurvivalFinishInformation()
            {
                isWinOverall = false,
                totalAliveSecond = playerScore,
                totalHeadshot = playerKill,
                competitorHeadshot = competitorKill,
                competitorTotalAliveSecond = competitorScore,
            });
            stopAllConnection();
        };

        delay(() =>
        {
            actGameOver(new FOnSurvival.SurvivalFinishInformation()
            {
                isWinOverall = true,
                totalAliveSecond = playerScore,
                totalHeadshot = playerKill,
                competitorHeadshot = competitorKill,
                competitorTotalAliveSecond = competitorScore,
            });
            stopAllConnection();
        }, 60);

        // A forced exit only logs and tears down the simulator; no finish report is sent to
        // actGameOver.
        actFinishForceByPause = () =>
        {
            print("Push to server: Player has exit suddenly");
            stopAllConnection();
        };
    }

    private void stopAllConnection()
    {
        Destroy(gameObject);
    }



    private void delay(System.Action act, float time)
    {
        StartCoroutine(delayCoroutine(act, time));
    }

    IEnumerator delayCoroutine(System.Action onfinish, float timeOut)
    {
        yield return new WaitForSeconds(timeOut);
        onfinish();
    }



    public static void StartGame
        (System.Action<FOnSurvival.SurvivalStartInformation> actStart,
        ref System.Action<FOnSurvival.PlayerAddScoreInformation> actAddPlayerScore,
        System.Action<FOnSurvival.CompetitorScoreInformation> actCompetitorUpdateNewScore,
        ref System.Action actCompetitorAddScore,
        System.Action<FOnSurvival.SurvivalFinishInformation> actGameOver,
        ref System.Action actFinishForceByPause,
        System.Action actKnowPlayerHasQuit
        )
    {
        var gameObject = new GameObject("Survival Server Simulator");
        var fOnSurvivalSimulation = gameObject.AddComponent<FOnSurvivalSimulation>();
        DontDestroyOnLoad(fOnSurvivalSimulation.gameObject);
        fOnSurvivalSimulation._StartGame(actStart, ref actAddPlayerScore, actCompetitorUpdateNewScore, ref actCompetitorAddScore, actGameOver, ref actFinishForceByPause, actKnowPlayerHasQuit);

    }
}
