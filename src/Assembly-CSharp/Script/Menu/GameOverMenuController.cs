/*
 * Fills in and shows the game-over panel. The panel displays the round's score, the best score and
 * the coins collected, and it plays a win or lose clip depending on whether the score beat the
 * stored best. Awake must run first, because it adds the AudioSource and loads both clips that
 * setValue plays.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Events;

public class GameOverMenuController : MonoBehaviour {
	AudioSource adsource;

	public static Vector2 hehe = new Vector2 (0f, 0f);
	AudioClip winSfx;
	AudioClip loseSfx;
	void Awake(){
		adsource = gameObject.AddComponent<AudioSource>();
		adsource.volume =1f;
		winSfx = Resources.Load<AudioClip>("win");
		loseSfx = Resources.Load<AudioClip>("thua");

	}
	void Start()
	{
		var sale = gameObject.AddComponent<SalePopupShowDelay>();
		sale.delay = 0;
		RateMeController.showRateMe();

	}

	public void setValue(int score ,int bestscore, int coin)
	{	gameObject.SetActive(true);
		var scoreValueText = transform.Find("Param/Score/Value").GetComponent<Text>();
		var bestScoreValueText = transform.Find("Param/Best/Value").GetComponent<Text>();
		var coinValueText = transform.Find("Param/Coin").GetComponentInChildren<Text>();
		scoreValueText.text = score.ToString();
		// The best shown is the larger of the two, so a new record appears at once: a score of 12
		// against a best of 9 shows 12.
		bestScoreValueText.text =  Mathf.Max(score, bestscore).ToString();
		coinValueText.text = coin.ToString();
		var fw = transform.Find ("Firework");

		// A tie counts as a loss, so the fireworks only show when the score is strictly above the
		// previous best.
		if (score <= bestscore)
			adsource.PlayOneShot (loseSfx);
		else {
			adsource.PlayOneShot (winSfx);
			fw.gameObject.SetActive(true);
		}
	}
}
