/*
 * Offers the countdown game flow through a static StartGame that forwards every callback to
 * FOnCountdownSimulation. The ref parameters are outputs: the simulation fills addScore,
 * onFinishSuddenly and onPlayerFail with actions the caller invokes later. The simulation lives on
 * its own GameObject that survives scene loads. It reports a one-second countdown at once, raises
 * the competitor's score by one every five seconds and totals the player's points and headshots.
 * It destroys itself on finish or failure.
 */
using UnityEngine;


public static class FOnCountdown
{
	public static void StartGame(
		System.Action<CountdownStartInformation> onStartCountdown,
		ref System.Action<PlayerAddScoreInformation> addScore,
		System.Action<CompetitorScoreInformation> onCompetitorUpdated,
		ref System.Action onFinishSuddenly,
		System.Action<CountdownFinishInformation> onCountdownFinish,
 		ref System.Action onPlayerFail, 
		System.Action onServerError)
	{
		FOnCountdownSimulation.StartGame(onStartCountdown, ref addScore,
		onCompetitorUpdated,
		ref onFinishSuddenly,
		onCountdownFinish, ref onPlayerFail,
		onServerError);
	}

	/// <summary>
	/// Passed by the caller through addScore, once for each scoring event.
	/// </summary>
	public class PlayerAddScoreInformation
	{
		public int ScorePointAdded;
		public bool isHeadshot;
	}

	public class CompetitorScoreInformation
	{
		public int competitorScore;
		public int competitorMWin;
	}

	public class CountdownStartInformation
	{
		public float countStartSecond;
	}

	public class CountdownFinishInformation
	{
		public int personalScore;
		public int personalHeadshotCount;
		/// <summary>
		/// จำนวนครั้ง mega หรือ multi kill
		/// </summary>
		public int personalMWnCount;
		public int personalRanking;
		public int competitorScore;
		public int competitorHeadshotCount;
	}
}

public class FOnCountdownSimulation : MonoBehaviour
{
	void Start()
	{

	}

	public void _StartGame(System.Action<FOnCountdown.CountdownStartInformation> onStartCountdown,
		ref System.Action<FOnCountdown.PlayerAddScoreInformation> addScore,
		System.Action<FOnCountdown.CompetitorScoreInformation> onCompetitorUpdated,
		ref System.Action onFinishSuddenly,
		System.Action<FOnCountdown.CountdownFinishInformation> onCountdownFinish,
 		ref System.Action onPlayerFail, 
		System.Action onServerError)
	{

		onStartCountdown(new FOnCountdown.CountdownStartInformation()
		{
			countStartSecond = 1f
		});

		int _personalScore = 0;
		int _personalHeadshotCount = 0;

		// Both counters are captured by this closure and by onFinishSuddenly, so every score added
		// through the caller's delegate appears in the final report.
		addScore = delegate(FOnCountdown.PlayerAddScoreInformation arg) 
		{
			_personalScore += arg.ScorePointAdded;
			_personalHeadshotCount +=  arg.isHeadshot ? 1 : 0;

			Debug.Log("Push to server: add " + arg.ScorePointAdded + " score point and isHeadshot=" + arg.isHeadshot);
		};

		onPlayerFail = delegate
		{
			Debug.Log("Push to server: Player has exit suddenly");

			stopAllConnection();
		};

		int competitor_score = 0;
		// Schedules 36 updates, at 0, 5 and so on up to 175 seconds; they all share
		// competitor_score, so each one adds 1 and reports the running total.
		for(int i = 0; i < 180; i += 5)
		{
			delay(delegate() 
			{
				competitor_score += 1;
				onCompetitorUpdated(new FOnCountdown.CompetitorScoreInformation()
				{
					competitorScore = competitor_score
				});
			}, i);
		}

		onFinishSuddenly = delegate
		{
			Debug.Log("Push to server: Countdown completed");

			// The competitor's score also fills personalMWnCount, and the ranking is fixed at 2.
			onCountdownFinish(new FOnCountdown.CountdownFinishInformation()
			{
				personalScore = _personalScore,
				personalHeadshotCount = _personalHeadshotCount,
				personalMWnCount = competitor_score,
				competitorScore = competitor_score,
				personalRanking = 2
			});

			stopAllConnection();
		};
	}

	void stopAllConnection()
	{
		// Destroying the simulator's GameObject stops its coroutines, so any competitor updates
		// still pending are dropped.
		Destroy(gameObject);
	}

	void delay(System.Action callback, float second)
	{
		StartCoroutine(delayCoroutine(callback, second));
	}

	System.Collections.IEnumerator delayCoroutine(System.Action callback, float second)
	{
		// WaitForSeconds follows Time.timeScale, so slowing or pausing the game also delays the
		// callbacks.
		yield return new WaitForSeconds(second);
		callback();
	}

	public static void StartGame(System.Action<FOnCountdown.CountdownStartInformation> onStartCountdown,
		ref System.Action<FOnCountdown.PlayerAddScoreInformation> addScore,
		System.Action<FOnCountdown.CompetitorScoreInformation> onCompetitorUpdated,
		ref System.Action onFinishSuddenly,
		System.Action<FOnCountdown.CountdownFinishInformation> onCountdownFinish,
 		ref System.Action onPlayerFail, 
		System.Action onServerError)
	{
		FOnCountdownSimulation simulator = new GameObject("Countdown Server Simulator").AddComponent<FOnCountdownSimulation>();
		// DontDestroyOnLoad keeps the simulator and its coroutines running across scene changes
		// until finish or failure destroys it.
		DontDestroyOnLoad(simulator.gameObject);

		simulator._StartGame(onStartCountdown, ref addScore, onCompetitorUpdated, ref onFinishSuddenly, onCountdownFinish, ref onPlayerFail, onServerError);
	}
}
