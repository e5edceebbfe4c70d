/*
 * Lays out leaderboard rows cloned from two templates inside a scroll view and animates the local
 * player's row to its slot. setView rebuilds the rows and centres the view on the player.
 * AnimateArrange relies on the rows and list that setView stored. It snaps the player's row to the
 * slot of its old rank and shifts the rows in between by one space, then tweens all of them back
 * while the scroll follows the player.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class OnlineTopPlayerArranger : MonoBehaviour
{
	public float paddingTop;
	public float paddingBottom;
	public float space;
	public AnimationCurve playerMoveCurve;
	public AnimationCurve anotherPlayerMoveDownCurve;
	public AnimationCurve anotherPlayerMoveUpCurve;

	public OnlineTopPlayerItemController player;
	public OnlineTopPlayerItemController anotherPlayer;

	RectTransform _panelRect;
	OnlineTopPlayerItemController[] playersItem;

	[System.NonSerialized] public FOnTopPlayer.PlayerList playersInformation;

	ScrollRect scroll;
	RectTransform scrollRect;

	public RectTransform panelRect 
	{
		get 
		{
			if(_panelRect == null)
			{
				_panelRect = GetComponent<RectTransform>();
			}
			return _panelRect;
		}
	}

	void Awake () 
	{
		player.gameObject.SetActive(false);
		anotherPlayer.gameObject.SetActive(false);

		scroll = GetComponentInParent<ScrollRect>();
		scrollRect = scroll.GetComponent<RectTransform>();
	}
	
	public void setView(FOnTopPlayer.PlayerList playerList)
	{
		this.playersInformation = playerList;

		// Keeps the two hidden templates and destroys the clones left by any earlier call.
		for (int i = transform.childCount - 1; i >= 0; i--)
		{
			if(transform.GetChild(i) != player.transform && transform.GetChild(i) != anotherPlayer.transform)
				GameObject.Destroy(transform.GetChild(i).gameObject);
		}

		float playerPositionY = 0;

		FOnTopPlayer.PlayerInformation[] playersInformation = playerList.playersInformation;

		playersItem = new OnlineTopPlayerItemController[playersInformation.Length];

		for(int i = 0; i < playersInformation.Length; i++)
		{
			OnlineTopPlayerItemController origin = i != playerList.playerIndex ? anotherPlayer : player;

			OnlineTopPlayerItemController item = GameObject.Instantiate(origin, origin.transform.parent, false);
            // Row i sits half a space into its band: with paddingTop 10 and space 100, row 0 is at
            // -60 and row 2 is at -260.
            item.panelRect.anchoredPosition = new Vector2(item.panelRect.anchoredPosition.x, -(paddingTop + space/2 + space * i));
            item.setValue(playersInformation[i]);

            item.gameObject.SetActive(true);

            playersItem[i] = item;

            if(i == playerList.playerIndex)
            {
            	playerPositionY = item.panelRect.anchoredPosition.y;
            }
		}

		panelRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, playersInformation.Length * space + paddingTop + paddingBottom);
		updateScrollRectCenter(playerPositionY);
	}

	void updateScrollRectCenter(float playerPositionY)
	{
		// Centres the row where it can: with a 400-high viewport and 1500-high content the
		// scrollable range is 1100, so y = 760 gives (760 - 200) / 1100 ≈ 0.51, which is stored as
		// 0.49 because 1 is the top.
		float y = Mathf.Abs(playerPositionY);
		float scroll = 0f;

		float totalHeight = Mathf.Max(this.scroll.content.rect.height - scrollRect.rect.height, 0f);

		// Rows near either end clamp to that end; when the content fits the viewport, totalHeight
		// is 0 and these two branches take every y, so the division below never sees zero.
		if(y <= scrollRect.rect.height / 2f)
		{
			scroll = 0f;
		}
		else if(y >= scrollRect.rect.height / 2f + totalHeight)
		{
			scroll = 1f;
		}
		else
		{
			scroll = (y - scrollRect.rect.height / 2f) / (totalHeight);
		}

		this.scroll.verticalNormalizedPosition = 1f - scroll;
	}

	public void AnimateArrange(int playerIndex, int moveToRank, int paerPlayerIndex, float planedScrollTime, float waitForStartScrollingTime)
	{
		FOnTopPlayer.PlayerInformation playerInformation = playersInformation.playersInformation[playerIndex];

		// A stable sort with only the player's rank replaced: ranks 1..5, the player at index 4
		// and moveToRank 2 give the order 0,1,4,2,3 and a targetIndex of 2.
		int targetIndex = playersInformation.playersInformation.OrderBy(x => { return x == playerInformation ? moveToRank : x.rank; }).ToList().IndexOf(playerInformation);

		if(paerPlayerIndex >= 0 && paerPlayerIndex < playersInformation.playersInformation.Length && playersInformation.playersInformation[paerPlayerIndex].rank == moveToRank)
		{
			targetIndex = paerPlayerIndex;
		}

		OnlineTopPlayerItemController player = playersItem[playerIndex];
		float startPosY = player.panelRect.anchoredPosition.y;
		float targetPosY = playersItem[targetIndex].panelRect.anchoredPosition.y;
		// planedScrollTime acts as a speed: a distance of 300 at 155 takes about 1.94 s, and equal
		// indexes give a time of 0.
		float time = Mathf.Abs(startPosY - targetPosY) / planedScrollTime;

		// The row jumps to the target slot now and, after the wait, tweens back to its own slot
		// while the view follows it.
		player.panelRect.anchoredPosition = new Vector2(player.panelRect.anchoredPosition.x, targetPosY);
		updateScrollRectCenter(targetPosY);

		player.StartCoroutine(UniGOFunc.delayCoroutine(delegate() 
		{
			TweenAction.addTweenAction(player.gameObject, delegate(float changeValue) 
			{
				player.panelRect.anchoredPosition = new Vector2(player.panelRect.anchoredPosition.x, changeValue);

				updateScrollRectCenter(changeValue);

			}, new Vector2(targetPosY, startPosY), time, playerMoveCurve);
		}, waitForStartScrollingTime));	

		// The rows in between are first set one space toward the player's own slot, then each
		// returns within 0.8 of a per-row share of time, and the row at targetIndex starts first.
		// With a lag of 3 and a time of 3 s, the rows start 0.2, 1.2 and 2.2 s after the wait and
		// finish at 1, 2 and 3 s.
		if(playerIndex < targetIndex)
		{
			int i = playerIndex + 1;
			int rankCounting = 0;
			while(i <= targetIndex)
			{
				OnlineTopPlayerItemController anotherPlayerItem = playersItem[i];
				float delayWaitLagTime = Mathf.Abs(playerIndex - targetIndex);
				float waiteValueChangeToLastValueFraction = time/delayWaitLagTime;

				anotherPlayerItem.panelRect.anchoredPosition = new Vector2(anotherPlayerItem.panelRect.anchoredPosition.x, anotherPlayerItem.panelRect.anchoredPosition.y + space);

				anotherPlayerItem.StartCoroutine(UniGOFunc.delayCoroutine(delegate() 
				{
					// The range is read when the delayed delegate runs, after the shift above, so
					// the tween ends in the row's layout slot.
					TweenAction.addTweenAction(anotherPlayerItem.gameObject, delegate(float changeValue) 
					{
						anotherPlayerItem.panelRect.anchoredPosition = new Vector2(anotherPlayerItem.panelRect.anchoredPosition.x, changeValue);
					}, new Vector2(anotherPlayerItem.panelRect.anchoredPosition.y, anotherPlayerItem.panelRect.anchoredPosition.y - space), waiteValueChangeToLastValueFraction * 0.8f, anotherPlayerMoveUpCurve);
				}, Mathf.Max((delayWaitLagTime - rankCounting) * waiteValueChangeToLastValueFraction - waiteValueChangeToLastValueFraction * 0.8f, 0f) + waitForStartScrollingTime));		

				i++;
				rankCounting++;
			}
		}
		else if(playerIndex > targetIndex)
		{
			// Mirror case: the rows are shifted down one space and tween back up, again starting
			// from targetIndex.
			int i = playerIndex - 1;
			int rankCounting = 0;
			while(i >= targetIndex)
			{
				OnlineTopPlayerItemController anotherPlayerItem = playersItem[i];
				float delayWaitLagTime = Mathf.Abs(playerIndex - targetIndex);
				float waiteValueChangeToLastValueFraction = time/delayWaitLagTime;

				anotherPlayerItem.panelRect.anchoredPosition = new Vector2(anotherPlayerItem.panelRect.anchoredPosition.x, anotherPlayerItem.panelRect.anchoredPosition.y - space);

				anotherPlayerItem.StartCoroutine(UniGOFunc.delayCoroutine(delegate()
				 {
					TweenAction.addTweenAction(anotherPlayerItem.gameObject, delegate(float changeValue) 
					{
						anotherPlayerItem.panelRect.anchoredPosition = new Vector2(anotherPlayerItem.panelRect.anchoredPosition.x, changeValue);
					}, new Vector2(anotherPlayerItem.panelRect.anchoredPosition.y, anotherPlayerItem.panelRect.anchoredPosition.y + space), waiteValueChangeToLastValueFraction * 0.8f, anotherPlayerMoveDownCurve);
				}, Mathf.Max((delayWaitLagTime - rankCounting)* waiteValueChangeToLastValueFraction - waiteValueChangeToLastValueFraction * 0.8f, 0f) + waitForStartScrollingTime));	

				i--;
				rankCounting++;
			}
		}

		playersItem[playerIndex].animateRank(moveToRank, time, waitForStartScrollingTime);
	}
}
