/*
 * Holds static, process-wide ad and app settings as public fields with default values. Any code
 * can read or overwrite them, and fields without an initializer start as 0, false or null.
 */
using UnityEngine;

public class GlobalVariable
{
    //Ad ids
    public static string BANNER_AD_UNIT_ID = "YOUR_AD_UNIT_ID";
    public static string INTERSTITIAL_AD_UNIT_ID = "YOUR_AD_UNIT_ID";

    public static string rewardBasedVideoAdUnit = "YOUR_AD_UNIT_ID";
    public static string nativeVideoAdUnit = "YOUR_AD_UNIT_ID";

    public static string CONFIG_RATE_SHOW_QUIT = "1";

    public static bool checkIntentionalExit = false;
    public static float TimeShowAdsInQuiGame = 30f;

    //Studio settings (PELSAREXGlobal)
    public static long customtimer;
    public static string admobbanner, quizadinter, admobintermediation, admobrewardedmediation, unityadsreward;
    public static bool admobmediation;
}
