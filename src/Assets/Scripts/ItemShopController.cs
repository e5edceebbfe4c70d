/*
 * Sells consumable items for coins in the shop. Each purchase checks the balance against a fixed
 * price, adds one ItemPref item, deducts the coins and refreshes the item panels and coin
 * displays. A short balance shakes the coin displays instead.
 */
using UnityEngine;

public class ItemShopController : MonoBehaviour {

	/// <summary>
	/// All four prices are 50 coins.
	/// </summary>
	int shieldPrice = 50;
	int healthPrice = 50;
	int freezePrice = 50;
	int superArrowPrice = 50;

	// Use this for initialization
	void Start () {
		
	}

	public void buyShield(){
		if (GamePref.getCoin () >= shieldPrice) {
			// Stock is added before coins are deducted; both happen only after the balance check
			// passed.
			ItemPref.addShieldItem (1);
			GamePref.addCoin (-shieldPrice);
			updateCoinUI ();
		} else {
			notEnoughCoin ();
		}
	}

	public void buyHealth(){
		if (GamePref.getCoin () >= healthPrice) {
			ItemPref.addHealthItem (1);
			GamePref.addCoin (-healthPrice);
			updateCoinUI ();
		} else {
			notEnoughCoin ();
		}
	}

	public void buyFreeze(){
		if (GamePref.getCoin () >= freezePrice) {
			ItemPref.addFreezeItem (1);
			GamePref.addCoin (-freezePrice);
			updateCoinUI ();
		} else {
			notEnoughCoin ();
		}
	}

	public void buySA(){
		if (GamePref.getCoin () >= superArrowPrice) {
			ItemPref.addSuperDamageItem (1);
			GamePref.addCoin (-superArrowPrice);
			updateCoinUI ();
		} else {
			notEnoughCoin ();
		}
	}

	void notEnoughCoin () {
		CoinController[] coins = GameObject.FindObjectsOfType<CoinController> ();
		foreach (CoinController coin in coins) {
			iTween.ShakePosition (coin.gameObject, new Vector2 (8, 8), 0.5f);
		}
	}	

	void updateCoinUI () {
		ItemPanelController[] itemPanels = GameObject.FindObjectsOfType<ItemPanelController> ();
		foreach (ItemPanelController panel in itemPanels) {
			// Item panels redraw from GamePref counts after a purchase.
			panel.updateUI ();
		}

		CoinController[] coins = GameObject.FindObjectsOfType<CoinController> ();
		foreach (CoinController coin in coins) {
			coin.updateUI (0, 0.6f);
		}
	}
}
