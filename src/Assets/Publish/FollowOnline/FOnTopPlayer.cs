/*
 * Holds the leaderboard list, stored as JSON in PlayerPrefs under "TopPlayer".
 * requestTopPlayerInformation calls its callback at once with a fixed fifteen-entry sample, then
 * returns the list stored earlier. Callers therefore get old data from the return value and new
 * data from the callback. The sample reaches storage only if a caller passes it to setPlayerList.
 */
using System;
using UnityEngine;

[Serializable]
public static class FOnTopPlayer
{
	static string ID_TopPlayer = "TopPlayer";

	public static PlayerList requestTopPlayerInformation(Action<PlayerList> requestCallback)
	{
		requestCallback(new PlayerList()
			{
				playerIndex = 2,
				playersInformation = new PlayerInformation[]
				{
					new PlayerInformation()
					{
						// Ranks run from 1 to 8 and then jump to 10, 12, 15 and so on, so from the
						// ninth entry on a row's index and its rank differ; the arranger orders
						// rows by rank, not by index.
						rank = 1,
						name = "ABC",
						coin = 1201
					},
					new PlayerInformation()
					{
						rank = 2,
						name = "ABCD",
						coin = 1000
					},
					new PlayerInformation()
					{
						rank = 3,
						name = "ABCE",
						coin = 900
					},
					new PlayerInformation()
					{
						rank = 4,
						name = "ABCF",
						coin = 800
					},
					new PlayerInformation()
					{
						rank = 5,
						name = "ABCG",
						coin = 700
					},
					new PlayerInformation()
					{
						rank = 6,
						name = "ABCH",
						coin = 600
					},
					new PlayerInformation()
					{
						rank = 7,
						name = "ABCI",
						coin = 500
					},
					new PlayerInformation()
					{
						rank = 8,
						name = "ABCH",
						coin = 600
					},
					new PlayerInformation()
					{
						rank = 10,
						name = "ABCI",
						coin = 500
					},
					new PlayerInformation()
					{
						rank = 12,
						name = "ABCI",
						coin = 500
					},
					new PlayerInformation()
					{
						rank = 15,
						name = "ABCI",
						coin = 500
					},
					new PlayerInformation()
					{
						rank = 18,
						name = "ABCI",
						coin = 500
					},
					new PlayerInformation()
					{
						rank = 20,
						name = "ABCI",
						coin = 500
					},
					new PlayerInformation()
					{
						rank = 22,
						name = "ABCI",
						coin = 500
					},
					new PlayerInformation()
					{
						rank = 24,
						name = "ABCI",
						coin = 500
					},
				}
			});

		return getPlayerList();
	}

	public static PlayerList getPlayerList()
	{
		return JsonUtility.FromJson<PlayerList> (PlayerPrefs.GetString (ID_TopPlayer, string.Empty));
	}

	public static void setPlayerList(PlayerList newList)
	{
		PlayerPrefs.SetString (ID_TopPlayer, JsonUtility.ToJson(newList));
		PlayerPrefs.Save ();
	}

	[Serializable]
	public class PlayerList
	{
		/// <summary>
		/// The index into playersInformation of the local player's own entry; the sample's value of
		/// 2 points at the rank-3 entry.
		/// </summary>
		public int playerIndex;
		public FOnTopPlayer.PlayerInformation[] playersInformation;
	}

	[Serializable]
	public class PlayerInformation
	{
		public int rank;
		public string name;
		public int coin;
	}
}
