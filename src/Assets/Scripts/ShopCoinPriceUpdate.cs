/*
 * Fills each coin-pack row under `items` with its coin amount and price from ShopCoinPref.item,
 * matching rows to packs by sibling index. It also attaches a handler to ShopCoinPref.recheck so
 * the rows are rewritten when new pack data arrives. The coin amount is doubled for packs that
 * ShopCoinFirstBuyController reports as not yet bought.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopCoinPriceUpdate : MonoBehaviour {
    public Transform items;

	void Start () {
        UpdatePrice();
	}

    public void UpdatePrice()
    {
        for(int i = 0; i < items.childCount; i ++)
        {
            // Captured so the handler can skip its work once this component or its Text objects
            // have been destroyed, since the handler stays attached to the static recheck. Each
            // call to UpdatePrice adds one more handler per row.
            ShopCoinPriceUpdate temp = this;
            Transform item = items.GetChild(i);
            var coin = item.Find("Preview/NumberOfCoin").GetComponentInChildren<Text>();
            var price = item.Find("Preview/Cost").GetComponent<Text>();
            // For example, a 3500-coin pack not bought before shows 7000; once bought, it shows
            // 3500.
            coin.text = (ShopCoinPref.item.items[item.GetSiblingIndex()].coin * (ShopCoinFirstBuyController.isIDHadBought(item.GetSiblingIndex()) ? 1 : 2)).ToString();
            price.text = ShopCoinPref.item.items[item.GetSiblingIndex()].price + " $";
            ShopCoinPref.recheck += delegate
            {
                if(temp != null && coin != null && price != null)
                {
                    coin.text = (ShopCoinPref.item.items[item.GetSiblingIndex()].coin * (ShopCoinFirstBuyController.isIDHadBought(item.GetSiblingIndex()) ? 1 : 2)).ToString();
                    price.text = ShopCoinPref.item.items[item.GetSiblingIndex()].price + " $";  
                }
            };
        }
    }
}
