/*
 * Shows one shop package card and buys it. packageID selects both the display data in
 * ShopItemPackagesPref and the price entry in ShopPackageFunction, so the two tables are matched
 * by position. The card fills its children on enable and whenever ShopPackageFunction reports new
 * prices. It hides itself once its package can no longer be bought, and after a confirmed purchase
 * it refreshes every card in the scene.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.Events;

public class ShopItemPackageController : MonoBehaviour
{
    public int packageID;
    public UnityEvent onBought;
    private ShopItemPackagesPref.ItemPackageInfo itemPackageInfo
    {
        get
        {
            return ShopItemPackagesPref.packageInfo[packageID];
        }
    }
    void Awake()
    {
        // The handler stays on the static event after this object is destroyed, so it checks
        // Unity's destroyed-object null before touching the card.
        ShopPackageFunction.onPackageUpdated += () =>
          {
              if (this != null && gameObject.activeInHierarchy)
              {

                  UpdateView();
              }
          };
    }
    // Use this for initialization
    void OnEnable()
    {
        UpdateView();
    }

    public void UpdateView()
    {
        if (itemPackageInfo.globalInfo.isAvailableToBuy())
        {
            transform.Find("Title").GetComponentInChildren<Text>().text = itemPackageInfo.title;
            transform.Find("Content/Image").GetComponentInChildren<Image>().sprite = itemPackageInfo.iconSprite;

            Transform saleCanvas = transform.Find("Content/Sale");
            int sale = itemPackageInfo.globalInfo.sale();
            saleCanvas.gameObject.SetActive(!(sale == 0 || sale == 100));
            saleCanvas.GetComponentInChildren<Text>().text = string.Empty + sale + "%";

            Transform buyButton = transform.Find("Buy");
            buyButton.GetComponentInChildren<Text>().text = itemPackageInfo.globalInfo.newPrice();
            ButtonLurchController lurch = buyButton.GetComponentInChildren<ButtonLurchController>();
            // A fresh event replaces the old one so that repeated UpdateView calls leave a single
            // buy listener.
            lurch.onClicked = new UnityEvent();
            lurch.onClicked.AddListener(clickedBuy);


        }
        else
        {
            gameObject.SetActive(false);
        }
    }


    //======================================
    // Button Methods
    //======================================

    public void clickedBuy()
    {

        Action<bool> onConfirm = (isSucceed) =>
          {
              if (isSucceed)
              {
                  itemPackageInfo.globalInfo.buyPackage();
                  // A purchase can make other cards unbuyable, such as a weapons package whose
                  // weapons are now owned, so every card is re-evaluated.
                  foreach (ShopItemPackageController pack in FindObjectsOfType<ShopItemPackageController>())
                  {
                      pack.UpdateView();

                  }
                  onBought.Invoke();

              }

          };
        GlobalFunction.purchaseItemsPackage(ShopPackageFunction.packageInfo[packageID].cost.getValue(), onConfirm);

    }

}
