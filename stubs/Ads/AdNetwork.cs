// Stands in for the ad network (banner, interstitial and rewarded video ads) that GlobalFunction calls:
// nothing is shown, each call writes "ad: ..." to the host's output, a rewarded video is always ready
// and reports on the next frame that it was watched to the end.
using System;
using UnityEngine;
using UnityEngine.StandIn;

public static class AdNetwork
{
    static AdNetworkRunner runner;

    public static void showBanner(bool show)
    {
        Host.output("ad: banner " + (show ? "shown" : "hidden"));
    }

    public static void showInterstitial()
    {
        Host.output("ad: interstitial shown");
    }

    public static bool rewardedVideoReady()
    {
        return true;
    }

    public static void showRewardedVideo(Action<bool> onFinished)
    {
        Host.output("ad: rewarded video shown");
        if (runner == null)
        {
            var go = new GameObject("AdNetwork");
            UnityEngine.Object.DontDestroyOnLoad(go);
            runner = go.AddComponent<AdNetworkRunner>();
        }
        runner.next += () =>
        {
            Host.output("ad: rewarded video watched");
            onFinished(true);
        };
    }
}

// Runs what the ad network answers on the next frame.
class AdNetworkRunner : MonoBehaviour
{
    public Action next;

    void Update()
    {
        Action answer = next;
        next = null;
        if (answer != null)
            answer();
    }
}
