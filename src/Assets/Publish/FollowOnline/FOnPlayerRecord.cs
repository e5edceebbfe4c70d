/*
 * Keeps the player's record as JSON in PlayerPrefs under "PlayerRecords". requestPlayerRecord
 * calls its callback at once with a fixed sample record, then returns whatever is stored; the
 * sample itself is not saved. saveRecord writes and flushes the record. The Records field names
 * are the JSON keys, so renaming a field loses its stored value.
 */
using System;
using UnityEngine;

[Serializable]
public static class FOnPlayerRecord
{
	static string ID_PlayerRecords = "PlayerRecords";

	public static Records requestPlayerRecord(Action<Records> requestCallback)
	{
		requestCallback(new Records()
			{
				win = 100,
				draw = 50,
				lose = 100,
				mwin = 5,
				kills = 1000,
				headshot = 100,
				best_survival_time = 120,
				best_countdown_score = 50
			});

		return getPlayerRecord();
	}

	public static Records getPlayerRecord()
	{
		return JsonUtility.FromJson<Records> (PlayerPrefs.GetString (ID_PlayerRecords, string.Empty));
	}

	public static void saveRecord(Records newRecords)
	{
		PlayerPrefs.SetString (ID_PlayerRecords, JsonUtility.ToJson(newRecords));
		PlayerPrefs.Save ();
	}

	[Serializable]
	public class Records
	{
		public int win;
        public int draw;		// เสมอ
        public int lose;
        public int mwin;				//จำนวน md หรือจำนวน ma ที่สะสม ต่าง mode คิดเท่ากัน
        public int kills;
        public int headshot;
		public int best_survival_time;
		public int best_countdown_score;
	}
}
