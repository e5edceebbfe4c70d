/*
 * Offers the survival game flow in the same shape as the countdown flow: StartGame passes every
 * callback to FOnSurvivalSimulation.StartGame. The ref parameters addScore, onFinishSuddenly and
 * onPlayerFail receive actions that the caller invokes later. The nested classes carry the
 * per-event score from the player, the competitor's rounds and alive seconds, the start countdown
 * and the final summary.
 */
using UnityEngine;


public static class FOnSurvival
{
	public static void StartGame(
		System.Action<SurvivalStartInformation> onStartSurvival,
		ref System.Action<PlayerAddScoreInformation> addScore,
		System.Action<CompetitorScoreInformation> onCompetitorUpdated,
		ref System.Action onFinishSuddenly,
		System.Action<SurvivalFinishInformation> onSurvivalFinish,
 		ref System.Action onPlayerFail, 
		System.Action onServerError)
	{
		FOnSurvivalSimulation.StartGame(onStartSurvival, ref addScore,
		onCompetitorUpdated,
		ref onFinishSuddenly,
		onSurvivalFinish, ref onPlayerFail,
		onServerError);
	}

	public class PlayerAddScoreInformation
	{
		public int totalSecondAdded;
		public bool isWin;
		public bool isHeadshot;
	}

	public class CompetitorScoreInformation
	{
		public int competitorWinRound;
		public int competitorTotalAliveSecond;
	}

	public class SurvivalStartInformation
	{
		public float countStartSecond;
	}

	public class SurvivalFinishInformation
	{
		public bool isWinOverall;
		/// <summary>
		/// สถิติรอดชีวิต
		/// </summary>
		public int aliveRecord;
		/// <summary>
		/// จำนวนรอดชีวิตทั้งหมด
		/// </summary>
		public int totalAliveSecond;
		/// <summary>
		/// จำนวน headshot
		/// </summary>
		public int totalHeadshot;
		/// <summary>
		/// จำนวนการ multi หรือ mega kill
		/// </summary>
		public int totalMWinCount;
		public int competitorTotalAliveSecond;
		public int competitorHeadshot;
	}
}
