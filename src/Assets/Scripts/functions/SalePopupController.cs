/*
 * Shows a popup that advertises one discounted shop package and lets the player buy it. A package
 * qualifies when its asset says it can be bought and its sale is strictly between 0 and 100. The
 * popup either picks one at random or steps through the qualifying list with a counter that resets
 * each calendar day. Static helpers reuse or create the popup, and track the time since it was
 * last shown so that callers can repeat it no more often than a given number of minutes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public class SalePopupController : MonoBehaviour
{
    private string prefKey = "salePopup";
    private string todayKey = "salePopupToday";
    private Animator _animator;
    private ShopItemPackagesPref.ItemPackageInfo itemPackageInfo;
    private Animator animator
    {
        get
        {
            if (_animator == null)
            {
                _animator = GetComponent<Animator>();
            }
            return _animator;
        }
    }
    public Text saleText;
    static string TIMELYPOPUPPREF = "salePopupTimeShow";

    void Start()
    {

    }
    void OnEnable()
    {

    }

    //Script method
    //
    public void show(bool isShowBestPackage)
    {
        // Opening the popup by any route restarts the timer that showTimelyPopup checks.
        resetTimelyPopupShowable();
        gameObject.SetActive(true);
        animator.SetBool("show", true);

        UpdatePackage(isShowBestPackage);
    }
    private void UpdatePackage(bool isShowBestPackage)
    {
        ShopItemPackagesPref.ItemPackageInfo[] packStillAvailable = ShopItemPackagesPref.packageInfo.Where(packInfo => packInfo.globalInfo.isAvailableToBuy() && packInfo.globalInfo.sale() != 100 && packInfo.globalInfo.sale() != 0).ToArray();
        if (packStillAvailable.Count() > 0)
        {
            // A random pick is made first and kept only when isShowBestPackage is true.
            ShopItemPackagesPref.ItemPackageInfo newPackageInfoPick = packStillAvailable[UnityEngine.Random.Range(0, packStillAvailable.Length)];
            if (!isShowBestPackage)
            {
                int key = getCurrentPrefKey();
                addCurrentPrefKey();
                // Rotating pick: with three qualifying packages and a stored counter of 4, index 4
                // % 3 = 1 is shown and the counter becomes 5.
                newPackageInfoPick = packStillAvailable[key % packStillAvailable.Count()];

            }
            // Content is rebuilt only when the pick changes, so showing the same package again
            // keeps the existing item views.
            if (newPackageInfoPick != itemPackageInfo)
            {
                itemPackageInfo = newPackageInfoPick;
                Transform content = transform.Find("Content/ScrollPanel/Content");
                for (int contentIndex = content.childCount - 1; contentIndex >= 0; contentIndex--)
                {
                    Destroy(content.GetChild(contentIndex).gameObject);
                }
                for (int itemIndex = 0; itemIndex < itemPackageInfo.items.Length; itemIndex++)
                {
                    Transform item = Instantiate(Resources.Load<Transform>(itemPackageInfo.items[itemIndex]), content, false);


                }
                transform.Find("Content/Button/Text").GetComponent<Text>().text = itemPackageInfo.globalInfo.newPrice();
                transform.Find("Content/Button/Sale").GetComponentInChildren<Text>().text = itemPackageInfo.globalInfo.oldPrice();
                saleText.text = itemPackageInfo.globalInfo.sale() + "%";
            }
        }
        else
        {
            Destroy(gameObject);
        }
        transform.Find("Content/ScrollPanel").GetComponent<ScrollRect>().normalizedPosition = new Vector2(0.5f, 0.5f);
    }
    private int getCurrentPrefKey()
    {
        // The day is refreshed first, which clears the counter when the stored date is not today,
        // so the rotation starts at index 0 each day.
        UpdateTodayAchievement();

        return PlayerPrefs.GetInt(prefKey, 0);
    }
    private void addCurrentPrefKey()
    {
        PlayerPrefs.SetInt(prefKey, getCurrentPrefKey() + 1);
        PlayerPrefs.Save();
    }
    private void UpdateTodayAchievement()
    {
        string today = System.DateTime.Now.ToString("dd/MM/yyyy");
        string date = PlayerPrefs.GetString(todayKey, string.Empty);
        if (!date.Equals(today))
        {
            PlayerPrefs.DeleteKey(prefKey);
            PlayerPrefs.SetString(todayKey, today);
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// isRandom is passed on as isShowBestPackage, so by default a random package is chosen.
    /// </summary>
    public static void showTimelyPopup(int minute = 5, bool isRandom = true)
    {
        if (isHasSale())
        {

            if (isTimelyPopupShowable(minute))
            {
                showSalePopup(isRandom);
            }
        }
    }
    public static bool isTimelyPopupShowable(int minute)
    {

        // Times are milliseconds counted from DateTime ticks. With no stored value the start is 0,
        // so the elapsed time is huge and the first check passes.
        long last = long.Parse(PlayerPrefs.GetString(TIMELYPOPUPPREF, "0"));
        long now = System.DateTime.Now.Ticks / System.TimeSpan.TicksPerMillisecond;
        long miliseconds = now - last;
        TimeSpan time = TimeSpan.FromMilliseconds(miliseconds);
        // Example: with minute 5, 299,000 ms elapsed gives about 4.98 minutes, so false; 300,000
        // ms gives exactly 5, so true.
        if (time.TotalMinutes >= minute)
        {
            return true;
        }
        return false;
    }
    public static void resetTimelyPopupShowable()
    {
        long now = System.DateTime.Now.Ticks / System.TimeSpan.TicksPerMillisecond;
        PlayerPrefs.SetString(TIMELYPOPUPPREF, now.ToString());
        PlayerPrefs.Save();
    }
    public void hide()
    {
        animator.SetBool("show", false);
    }
    public void deactive()
    {
        gameObject.SetActive(false);
    }
    public void clickedBuy()
    {
        // No qualifying package has been shown yet.
        if (itemPackageInfo == null)
        {
            return;
        }
        System.Action<bool> onConfirm = (isSucceed) =>
          {
              if (isSucceed)
              {
                  itemPackageInfo.globalInfo.buyPackage();
                  hide();
              }

          };
        // The shown package's position in ShopItemPackagesPref.packageInfo indexes its price entry
        // in ShopPackageFunction.packageInfo.
        GlobalFunction.purchaseItemsPackage(ShopPackageFunction.packageInfo[ShopItemPackagesPref.packageInfo.ToList().IndexOf(itemPackageInfo)].cost.getValue(), onConfirm);

    }


    //SHowing method
    public static SalePopupController showSalePopup(bool isShowBestPackage = false)
    {

        // An existing popup is reused even when inactive; a new one is placed under the Canvas
        // with the highest sortingOrder.
        SalePopupController popup = getAvailableSalePopup();
        if (popup == null)
        {

            SalePopupController popupPrefab = Resources.Load<SalePopupController>("SalePopup");
            popup = Instantiate<SalePopupController>(popupPrefab, FindObjectsOfType<Canvas>().OrderBy(canvas => canvas.sortingOrder).LastOrDefault().transform, false);

        }

        // Making it the last sibling draws it above the other children of its parent.
        popup.transform.SetAsLastSibling();
        popup.show(isShowBestPackage);
        return popup;
    }
    private static SalePopupController getAvailableSalePopup()
    {
        foreach (Canvas canvas in FindObjectsOfType<Canvas>())
        {


            foreach (SalePopupController popup in canvas.GetComponentsInChildren<SalePopupController>(true))
            {
                return popup;
            }
        }
        return null;
    }
    public static bool isHasSale()
    {

        // Returns on the first package that is buyable and has a sale strictly between 0 and 100.
        foreach (var itemPackageInfo in ShopItemPackagesPref.packageInfo)
        {
            int packageSale = itemPackageInfo.globalInfo.sale();
            if (itemPackageInfo.globalInfo.isAvailableToBuy() && packageSale != 0 && packageSale != 100)
            {
                return true;

            }
        }
        return false;
    }
}
