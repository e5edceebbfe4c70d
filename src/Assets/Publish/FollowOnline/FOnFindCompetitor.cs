/*
 * Offers matchmaking through findCompetitor, which hands its parameters and callbacks to
 * FOnFindCompetitorSimulation.findCompetitor. onCancel is passed by ref, so that call can store a
 * cancel action in the caller's variable. FindCompetitorInformation selects the play mode and the
 * bet type.
 */
using System;
using UnityEngine;

public static class FOnFindCompetitor
{
	public static float timeForCancel = 0.5f;
	public static float headshotRatio = 10f;	//the server's cut of the winnings, in percent

	public static void findCompetitor(FindCompetitorInformation parameters, Action<PairedInformation> onSucess, Action onFailed, ref Action onCancel)
	{
		FOnFindCompetitorSimulation.findCompetitor(parameters, onSucess, onFailed, ref onCancel);
	}

	public class PairedInformation
	{
		public string faceIconUrl;
		public int distanceScore;	//คะแนนให้ความรู้สึกห่าง
		public string competitorName;
		public int betCoin;
	}

	[Serializable]
	public class FindCompetitorInformation
	{
		public Type playMode;
		public BetType betType;

		[Serializable]
		public enum Type
		{
			Survival,
			Countdown
		}

		[Serializable]
		public enum BetType
		{
			Single,
			All_in
		}
	}
}
