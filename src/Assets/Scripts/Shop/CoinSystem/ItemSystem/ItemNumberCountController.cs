/*
 * Shows how many of one consumable item the player holds, read from ItemPref by the
 * case-insensitive `type` string. It swaps between the "PriceLayout" and "Number" children
 * depending on whether that count is above zero. The count is re-read on Start and every time the
 * object is re-enabled, and UpdateNumberCount is public so other code can refresh it.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemNumberCountController : MonoBehaviour {
    public string type;

	void Start () {
        UpdateNumberCount();
	}

    void OnEnable()
    {
        UpdateNumberCount();
    }

    public void UpdateNumberCount()
    {
        var priceLayout = transform.Find("PriceLayout");
        var numberLayout = transform.Find("Number");
        var text = numberLayout.GetComponentInChildren<Text>();
        int value = 0;
        // A `type` matching none of the four names leaves value at 0, so the row shows its price.
        if(type.Equals("health", System.StringComparison.OrdinalIgnoreCase))
        {
            value = ItemPref.getHealthItem();
        }
        else if(type.Equals("superdamage", System.StringComparison.OrdinalIgnoreCase))
        {
            value = ItemPref.getSuperDamageItem();
        }
        else if(type.Equals("shield", System.StringComparison.OrdinalIgnoreCase))
        {
            value = ItemPref.getShieldItem();
        }
        else if(type.Equals("freeze", System.StringComparison.OrdinalIgnoreCase))
        {
            value = ItemPref.getFreezeItem();
        }
        text.text = value.ToString();

        // With 3 held, the count shows and the price hides; with 0 held, the price shows instead.
        if(value > 0)
        {
            priceLayout.gameObject.SetActive(false);
            numberLayout.gameObject.SetActive(true);
        }
        else
        {
           priceLayout.gameObject.SetActive(true);
            numberLayout.gameObject.SetActive(false); 
        }
    }
}
