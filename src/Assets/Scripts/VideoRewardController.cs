/*
 * Offers a rewarded video and, on success, shows a popup granting two random items and some coins.
 * potentialVideoReward plays the ad while a StopTime object exists, then calls showVideoReward.
 * That call reuses or creates the single instance and rolls new content, and collectButton pays
 * out what was rolled and clears it. The static instance is cleared on destroy.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class VideoRewardController : MonoBehaviour
{
    public static VideoRewardController instance;

    public VideoRewardItemContentController item1;
    public VideoRewardItemContentController item2;

    public ItemInfo[] itemsInfo;

    private ItemInfo[] items;
    private int coin;

    public VideoRewardCoinContentController coinItem;

    private void Awake()
    {
        instance = this;
    }

    public static void potentialVideoReward()
    {
        // Nothing happens when no video ad is ready.
        if (GlobalFunction.checkreadyvideoads())
        {
            GameObject StopTime = null;

            GlobalFunction.itemVideoRewardAds(() =>
            {
                //Yêu cầu dừng lại game trước khi hiền thị quangcao -------------

                StopTime = new GameObject("StopTime");
                StopTime.AddComponent<StopTimeRegister>();
            },
            (isSuccess) =>
            {
                // The StopTime object is removed whether or not the ad succeeded; the reward is
                // shown only on success.
                if (isSuccess)
                {
                    showVideoReward();
                }

                if (StopTime != null)
                {
                    Destroy(StopTime);
                }
            });
        }
    }

    public static void showVideoReward()
    {
        if (instance == null)
        {
            instance = newVideoRewardView();
        }

        instance.UpdateContent();
        instance.GetComponent<Popup>().show();
    }

    private static VideoRewardController newVideoRewardView( )
    {
        VideoRewardController prefab = Resources.Load<VideoRewardController>("VideoReward");
        // Ascending sort then LastOrDefault picks the canvas with the highest sortingOrder, so the
        // popup draws above other UI.
        VideoRewardController popup = Instantiate(prefab, FindObjectsOfType<Canvas>().OrderBy(_canvas => _canvas.sortingOrder).LastOrDefault().transform, false);
        instance = popup;
        return popup;
    }

    public void UpdateContent()
    {
        foreach (var itemInfo in itemsInfo)
        {
            itemInfo.subID = Random.Range(0, 100);
            itemInfo.updateCurrentItemNumber();
        }

        var itemMaxNormal = itemsInfo.Where(info => info.paramCurrentItemNumber < 5);
        // Items with fewer than 5 in stock are preferred; if fewer than two qualify, all items are
        // used. itemsInfo must hold at least two entries for the picks below.
        if (itemMaxNormal.Count() < 2)
        {
            itemMaxNormal = itemsInfo;
        }

        // Sorting by the random keys shuffles the pool; the first two become the offered items.
        var itemsRandom = itemMaxNormal.OrderBy(itemInfo => itemInfo.subID).ToArray();

        var w = Random.Range(1f, 2f);

        var item1 = itemsRandom[0];
        var item2 = itemsRandom[1];
        var temp = randomValue(3);
        // The three shares sum to 1 and are scaled by w in [1, 2], and Lerp clamps t to 0–1, so
        // item counts land in 1–3 and coins at 100 or 200. Example: shares 0.5, 0.3 and 0.2 with w
        // 1.5 give t 0.75, 0.45 and 0.3. That yields 3 items, 2 items and ceil(0.6007) × 100 = 100
        // coins.
        var number1 = Mathf.CeilToInt(Mathf.Lerp(0.001f, 3, temp[0] * w));
        var number2 = Mathf.CeilToInt(Mathf.Lerp(0.001f, 3, temp[1] * w));
        var number3 = Mathf.CeilToInt(Mathf.Lerp(0.001f, 2, temp[2] * w)) * 100;

        item1.collectNumber = number1;
        item2.collectNumber = number2;
        items = new ItemInfo[] { item1, item2 };
        coin = number3;

        coinItem.setValue(coin);
        this.item1.setValue(item1.collectNumber, item1.sprite);
        this.item2.setValue(item2.collectNumber, item2.sprite);
    }

    /// <summary>
    /// Returns count random values in 0–1, scaled so they sum to 1.
    /// </summary>
    private float[] randomValue(int count)
    {
        var values = new float[count];
        var totalValue = 0f;
        for (int i = 0; i < count; i++)
        {
            values[i] = Random.Range(0f, 1f);
            totalValue += values[i];
        }

        for (int i = 0; i < count; i++)
        {
            values[i] /= totalValue;
        }

        return values;
    }

    public void collectButton()
    {
        // The popup is hidden first; with nothing pending, because a previous collect cleared the
        // items, it stops there.
        GetComponent<Popup>().hide();
        if (items == null)
            return;
        if (coin> 0)
        {
            GamePref.addCoin(coin);
            foreach (var item in FindObjectsOfType<CoinController>())
            {
                item.updateUI(0f,0.6f);
            }
            foreach (var item in FindObjectsOfType<ShopCoinController>())
            {
                item.updateCoinUI(0.6f,0);
            }
        }
       

        foreach (var item in items)
        {
            item.addItem();
        }

        // Clearing the pending reward means a second press grants nothing until UpdateContent
        // rolls again.
        items = null;
        coin = 0;
    }

    void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    [System.Serializable]
    public class ItemInfo
    {
        public string name;
        public Sprite sprite;

        [System.NonSerialized]
        public int subID;
        [System.NonSerialized]
        public int collectNumber;
        [System.NonSerialized]
        public int paramCurrentItemNumber;

        public void addItem()
        {
            if (collectNumber <= 0)
                return;

            // Names are matched exactly; any name other than health, super damage or shield is
            // treated as freeze, here and in updateCurrentItemNumber.
            if (name.Equals("health"))
            {
                ItemPref.addHealthItem(collectNumber);
            }
            else if (name.Equals("super damage"))
            {
                ItemPref.addSuperDamageItem(collectNumber);
            }
            else if (name.Equals("shield"))
            {
                ItemPref.addShieldItem(collectNumber);
            }
            else
            {
                ItemPref.addFreezeItem(collectNumber);
            }

            foreach (var item in FindObjectsOfType<ItemNumberCountController>())
            {
                item.UpdateNumberCount();
            }
        }

        public void updateCurrentItemNumber()
        {
            if (name.Equals("health"))
            {
                paramCurrentItemNumber = ItemPref.getHealthItem();
            }
            else if (name.Equals("super damage"))
            {
                paramCurrentItemNumber = ItemPref.getSuperDamageItem();
            }
            else if (name.Equals("shield"))
            {
                paramCurrentItemNumber = ItemPref.getShieldItem();
            }
            else
            {
                paramCurrentItemNumber = ItemPref.getFreezeItem();
            }
        }
    }
}
