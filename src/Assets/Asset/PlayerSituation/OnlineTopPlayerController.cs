/*
 * Shows the top-player panel: Start draws any stored list at once and requests fresh data. The
 * request's callback defers to updateContent, which waits for the frame end so it runs after Start
 * has given the arranger the stored list. It then saves the new list, reads the old index and
 * rank, redraws and animates.
 */
using UnityEngine;

public class OnlineTopPlayerController : MonoBehaviour
{
	public Transform panel;

	public OnlineTopPlayerArranger arranger;

	Animator animator;

	void Awake()
	{
		animator = GetComponent<Animator> ();
	}

	void Start()
	{
		panel.gameObject.SetActive(true);

		FOnTopPlayer.PlayerList playerList = FOnTopPlayer.requestTopPlayerInformation (
		(FOnTopPlayer.PlayerList playerInformation) => 
		{
			StartCoroutine(updateContent(playerInformation));
		});

		if (playerList != null && playerList.playersInformation != null) 
		{
			arranger.setView (playerList);
			animator.SetBool ("show", true);
		}
	}

	System.Collections.IEnumerator updateContent(FOnTopPlayer.PlayerList playerInformation)
	{
		yield return new WaitForEndOfFrame();

		FOnTopPlayer.setPlayerList (playerInformation);

		int playerOldIndex = arranger.playersInformation != null ? arranger.playersInformation.playerIndex : -1;
		int playerOldRank = arranger.playersInformation == null ? -1 : arranger.playersInformation.playersInformation [arranger.playersInformation.playerIndex].rank;

		arranger.setView (playerInformation);
		animator.SetBool ("show", true);
		// With no earlier list, the new playerIndex stands in as the old rank; 155 is the scroll
		// speed, with no start wait.
		arranger.AnimateArrange (playerInformation.playerIndex, playerOldRank < 0 ? playerInformation.playerIndex : playerOldRank, playerOldIndex, 155, 0f);
	}
}
