/*
 * Tracks in PlayerPrefs which coin packs have been bought at least once and shows the Buyfirsttime
 * tag on each pack that has not. Keys join "firstbuy" with the index, so index 2 uses "firstbuy2";
 * a stored 1 means bought, and a missing key reads as 0.
 */
using UnityEngine;

public class ShopCoinFirstBuyController : MonoBehaviour
{
    static string IDOfPrefs = "firstbuy";
    // Use this for initialization
    void Awake()
    {
        UpdateView();
    }
    public void UpdateView()
    {
        Transform content = transform.Find("Panels/ShopCoinPanel/Content");
        for (int i = 0; i < content.childCount; i++)
        {
            var buyFirstTag = content.GetChild(i).Find("Preview/Buyfirsttime");

            if (isIDHadBought(i))
            {
                buyFirstTag.gameObject.SetActive(false);
            }
            else
            {
                buyFirstTag.gameObject.SetActive(true);
            }
        }
    }

    public static void setIDHadBought(int index)
    {
        PlayerPrefs.SetInt(IDOfPrefs + index, 1);
        PlayerPrefs.Save();
    }
    public static bool isIDHadBought(int index)
    {
        return PlayerPrefs.GetInt(IDOfPrefs + index, 0) == 1;
    }
}
