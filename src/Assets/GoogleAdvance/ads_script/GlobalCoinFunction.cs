/*
 * Asks the studio's server for shop values by key and parses each answer with JsonUtility into the
 * serializable classes here. The caller's callback runs only when parsing yields a non-null object
 * whose array is set. Otherwise the answer is dropped and the callback never runs.
 */
using System;
using UnityEngine;

public static class GlobalCoinFunction
{
    [Serializable]
    public class ShopCoinInformation
    {
        public ShopCoinItem[] items;
    }

    [Serializable]
    public class ShopCoinItem
    {
        public int coin;
        public string price;
    }

    [Serializable]
    class ShopPackageValue
    {
        public float[] values;
    }

    //Coin packs from the studio's server: "shopCoin": { "items": [ { "coin": 3500, "price": "0.99" } ] }
    public static void requestShopCoinValue(Action<ShopCoinInformation> onAnswer)
    {
        StudioServer.request("shopCoin", (answer) =>
        {
            ShopCoinInformation information = JsonUtility.FromJson<ShopCoinInformation>(answer);
            if (information != null && information.items != null)
            {
                onAnswer(information);
            }
        });
    }

    //Package prices from the studio's server: "shopPackage": [1.99, 5.99, ...]
    public static void requestShopPackageValue(Action<float[]> onAnswer)
    {
        StudioServer.request("shopPackage", (answer) =>
        {
            // JsonUtility cannot read a bare top-level array, so the answer is wrapped as a field
            // first: [1.99, 5.99] becomes {"values":[1.99, 5.99]}.
            ShopPackageValue package = JsonUtility.FromJson<ShopPackageValue>("{\"values\":" + answer + "}");
            if (package != null && package.values != null)
            {
                onAnswer(package.values);
            }
        });
    }
}
