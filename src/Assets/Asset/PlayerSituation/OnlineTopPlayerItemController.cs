/*
 * Drives one leaderboard row: setValue stores the entry and shows its rank, name and coin.
 * animateRank reads that stored entry, so it must follow setValue; it shows the old rank, then
 * after waitStart tweens the label toward info.rank.
 */
using UnityEngine;
using UnityEngine.UI;

public class OnlineTopPlayerItemController : MonoBehaviour
{
	public Text number;
	public Text playerName;
	public Text score;

	RectTransform _panelRect;
	public FOnTopPlayer.PlayerInformation info;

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

	void Start () 
	{
	}

	public void setValue(FOnTopPlayer.PlayerInformation playerInformation)
	{
		info = playerInformation;
		number.text = "#" + playerInformation.rank;
		playerName.text = playerInformation.name;
		score.text = playerInformation.coin.ToString();
	}

	public void animateRank(int fromNumber, float times, float waitStart)
	{
		number.text = "#" + fromNumber;
		StartCoroutine(UniGOFunc.delayCoroutine(delegate() 
		{
			TweenAction.addTweenAction(gameObject, delegate(float changeValue) {
				// The tweened value is rounded to the nearest whole number, so 3.4 shows "#3".
				number.text = "#" + Mathf.RoundToInt(changeValue);
			}, new Vector2(fromNumber, info.rank), times, null);
		}, waitStart));
	}
}
