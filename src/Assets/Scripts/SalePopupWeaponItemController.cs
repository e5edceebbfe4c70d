/*
 * Fills a weapon card from WeaponPref.propertyList[WeaponID]: name text, a sprite loaded from
 * Resources as "img_" plus the weapon code, damage as an image fill amount, and delay and power as
 * text.
 */
using UnityEngine;
using UnityEngine.UI;

public class SalePopupWeaponItemController : MonoBehaviour
{
    public int WeaponID;

    void Start()
    {
        UpdateView();
    }

    public void UpdateView()
    {
        WeaponPref.WeaponProperty wp = WeaponPref.propertyList[WeaponID];
        transform.Find("Name").GetComponentInChildren<Text>().text = wp.name;

        Sprite sprite = Resources.Load("img_" + wp.code, typeof(Sprite)) as Sprite;
        transform.Find("Image").GetComponent<Image>().sprite = sprite;

        Transform info = transform.Find("Info");
        info.Find("Damage/Value/Image").GetComponent<Image>().fillAmount = wp.damagePoint;
        info.Find("Delay/Value").GetComponentInChildren<Text>().text = wp.delayPerShot;
        info.Find("Power/Value").GetComponentInChildren<Text>().text = wp.power;
    }
}
