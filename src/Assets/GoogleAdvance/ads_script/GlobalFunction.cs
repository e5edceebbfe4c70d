/*
 * Passes the game's ad, rating, purchase and sale-price calls on to the ad network, the
 * cross-promotion object, the purchase handler and the studio server, so that scripts need only
 * one static class. Rewarded video results come back through callbacks, and requestSale calls back
 * only when the server's answer yields an array.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

public static class GlobalFunction
{
    /// <summary>
    /// JsonUtility cannot read a bare top-level array, so requestSale wraps the server's array as
    /// the values field of this class.
    /// </summary>
    [Serializable]
    class SaleInformation
    {
        public int[] values;
    }

    //Ads
    public static void showAds(bool show)
    {
        AdNetwork.showBanner(show);
        if (show)
        {
            PELSAREXGlobal.Instance.callshowmyad();
        }
        else
        {
            PELSAREXGlobal.Instance.callhidemyad();
        }
    }

    public static void showInterstitialAds()
    {
        AdNetwork.showInterstitial();
    }

    public static bool checkreadyvideoads()
    {
        return AdNetwork.rewardedVideoReady();
    }

    public static void itemVideoRewardAds(Action onStart, Action<bool> onFinished)
    {
        onStart();
        AdNetwork.showRewardedVideo(onFinished);
    }

    //Save me by watching a video: watched to the end -> onComplete, else onFail
    public static void saveMeRequest(UnityEvent onComplete, UnityEvent onFail)
    {
        // With no video ready, onFail fires at once and no video is asked for; otherwise exactly
        // one of onComplete or onFail fires when the video ends.
        if (!checkreadyvideoads())
        {
            onFail.Invoke();
            return;
        }
        AdNetwork.showRewardedVideo((isWatched) =>
        {
            if (isWatched)
            {
                onComplete.Invoke();
            }
            else
            {
                onFail.Invoke();
            }
        });
    }

    //Buttons
    public static void onePlayerShareScore()
    {
        Debug.Log("Share score: " + GamePref.getScore());
    }

    public static void rateButton()
    {
        Application.OpenURL("market://details?id=com.alrivex.stickmanarcher");
    }

    public static void moreGameButton()
    {
        //the studio's page
        Application.OpenURL("market://search?q=pub:PELSAREX");
    }

    //Purchase
    public static void purchase(int index, UnityEvent onComplete)
    {
        PurchaseInappHandler.mInstance.Purchase(onComplete, index);
    }

    public static void purchaseItemsPackage(float cost, Action<bool> onConfirm)
    {
        PurchaseInappHandler.mInstance.Purchase(onConfirm, cost);
    }

    //Today's sale percent of each package, from the studio's server: "sale": [0, 20, 0]
    public static void requestSale(Action<int[]> onAnswer)
    {
        StudioServer.request("sale", (answer) =>
        {
            // For example, the answer [0, 20, 0] becomes {"values":[0, 20, 0]} and yields 0, 20
            // and 0; if values stays null, onAnswer is not called.
            SaleInformation sale = JsonUtility.FromJson<SaleInformation>("{\"values\":" + answer + "}");
            if (sale != null && sale.values != null)
            {
                onAnswer(sale.values);
            }
        });
    }
}
