/*
 * Caches the list of coin packs, each with a coin amount and a price string, for the shop. The
 * first read of `item` loads the JSON saved in PlayerPrefs, falling back to eight built-in packs.
 * It then asks GlobalCoinFunction for updated values. When those arrive they replace the cache and
 * are saved, and recheck is raised so listeners such as the price rows redraw.
 */
using UnityEngine;
using System;

public static class ShopCoinPref{

    static string infoKey = "CoinInformation";

    /// <summary>
    /// Starts as an empty delegate, so Invoke works even when nothing has subscribed.
    /// </summary>
    public static System.Action recheck = delegate()
    {
        
    };

    static GlobalCoinFunction.ShopCoinInformation _item;

    static System.Action<GlobalCoinFunction.ShopCoinInformation> action;

    public static GlobalCoinFunction.ShopCoinInformation item{
        get{
            // getCoinsInformation never returns null, so the remote request is sent only on the
            // first access in a run.
            if(_item == null){
                _item = getCoinsInformation();
                // The callback is built once and reused.
                if(action == null){
                    action = delegate(GlobalCoinFunction.ShopCoinInformation arg0) {
                        _item = arg0;
                        setCoinInformation(arg0);
                        recheck.Invoke();
                    };
                }
                GlobalCoinFunction.requestShopCoinValue(action);  
            }
            // Saved or default data is returned immediately; remote values replace it only later,
            // through the callback.
            return _item;
        }
    }

    public static GlobalCoinFunction.ShopCoinInformation getCoinsInformation(){
        GlobalCoinFunction.ShopCoinInformation tmp = JsonUtility.FromJson<GlobalCoinFunction.ShopCoinInformation>(PlayerPrefs.GetString(infoKey));
        // If the saved JSON yields no object or no items array, the built-in packs are used.
        if(tmp == null || tmp.items == null){
            tmp = new GlobalCoinFunction.ShopCoinInformation();
            tmp.items = new GlobalCoinFunction.ShopCoinItem[]{ 
                new GlobalCoinFunction.ShopCoinItem{
                    coin = 3500,
                    price = "0.99"
                },
                new GlobalCoinFunction.ShopCoinItem{
                    coin = 11000,
                    price = "2.99"
                },
                new GlobalCoinFunction.ShopCoinItem{
                    coin = 19000,
                    price = "4.99"
                },
                new GlobalCoinFunction.ShopCoinItem{
                    coin = 28000,
                    price = "6.99"
                },
                new GlobalCoinFunction.ShopCoinItem{
                    coin = 40000,
                    price = "9.99"
                },
                new GlobalCoinFunction.ShopCoinItem{
                    coin = 90000,
                    price = "19.99"
                },
                new GlobalCoinFunction.ShopCoinItem{
                    coin = 150000,
                    price = "29.99"
                },
                new GlobalCoinFunction.ShopCoinItem{
                    coin = 210000,
                    price = "39.99"
                }
            };
        }
        return tmp;
    }

    public static void setCoinInformation(GlobalCoinFunction.ShopCoinInformation arg)
    {
        // Saves the received packs so that the next run starts from them rather than from the
        // defaults.
        PlayerPrefs.SetString(infoKey, JsonUtility.ToJson(arg));
        PlayerPrefs.Save();
    }
}
