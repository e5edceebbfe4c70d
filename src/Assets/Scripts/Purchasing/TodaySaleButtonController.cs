/*
 * Keeps this sale button only while some package is on sale, and opens the sale popup when it is
 * clicked.
 */
using UnityEngine;
using UnityEngine.UI;

public class TodaySaleButtonController : MonoBehaviour
{
    void Awake()
    {

    }
    void OnEnable()
    {
        if (!SalePopupController.isHasSale())
        {
            Destroy(gameObject);
        }
    }



    //============Button

    public void buttonClicked()
    {
        if (SalePopupController.isHasSale())
        {

            SalePopupController.showSalePopup();
        }
    }
}
