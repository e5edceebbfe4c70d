/*
 * On start, shows the sale popup once while the static showSale flag is unset and GuideStartGame
 * is true, then destroys itself in every case.
 */
using UnityEngine;

public class SalePopupChecker : MonoBehaviour
{
    public static bool showSale = false;
    // Use this for initialization
    void Start()
    {
        if (!showSale && GuidePref.GuideStartGame.getValue())
        {
            showSale = true;
            if (SalePopupController.isHasSale())
            {

                SalePopupController.showSalePopup();
            }

        }
        Destroy(gameObject);
    }
}
