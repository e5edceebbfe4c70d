/*
 * Asks the player to rate the game at intervals and rewards rating with coins. showRateMe counts
 * its calls in PlayerPrefs and shows the prompt prefab once the count has reached four, then
 * starts counting again. Both rate and never mark the game as rated, and that stops all later
 * prompts.
 */
using UnityEngine;

public class RateMeController : MonoBehaviour
{
    private static string RATE_ME_KEY = "rate me";

    private static string RATE_ME_COUNT_KEY = "rate me count";
    private static int RATE_COIN = 500;
    private static int RATE_ME_DEFAULT_COUNT = 4;
    [System.NonSerialized]
    public Popup popup;

    void Awake()
    {
        popup = GetComponent<Popup>();
    }
    // Use this for initialization
    void Start()
    {
    }

    //=======================================
    // Button Methods
    //=======================================

    public void rate()
    {
        GlobalFunction.rateButton();
        setRated();
        popup.hide();
        GamePref.addCoin(RATE_COIN);
        CoinController[] coins = FindObjectsOfType<CoinController>();
        foreach (CoinController coinUI in coins)
        {
            coinUI.updateUI(0, 0.6f);
        }
    }

    public void later()
    {
        popup.hide();
    }

    public void never()
    {
        setRated();
        popup.hide();
    }
    // ==============================
    // Global Static Method
    // ==============================

    public static void showRateMe()
    {
        if (isRated())
        {
            return;
        }
        Debug.Log("Show rate me - Count " + getRateMeCount());
        // Trace from zero: calls one to four raise the count to 4, and the fifth call resets it to
        // 0 and shows the prompt. After "later", the prompt returns five calls on.
        if (getRateMeCount() >= RATE_ME_DEFAULT_COUNT)
        {
            addRateMeCount(-getRateMeCount());

            RateMeController rateUI = Instantiate(Resources.Load<RateMeController>("Rate Me"), UniGOFunc.uppderCanvas().transform, false);

        }
        else
        {
            addRateMeCount(1);
        }
    }

    public static bool isRated()
    {
        // Only the key's presence matters; the stored text is never read.
        return (PlayerPrefs.HasKey(RATE_ME_KEY));
    }
    public static void setRated()
    {
        PlayerPrefs.SetString(RATE_ME_KEY, "rated");
        PlayerPrefs.Save();
    }
    public static int getRateMeCount()
    {
        return PlayerPrefs.GetInt(RATE_ME_COUNT_KEY, 0);
    }

    public static void addRateMeCount(int value)
    {

        PlayerPrefs.SetInt(RATE_ME_COUNT_KEY, getRateMeCount() + value);
        PlayerPrefs.Save();

    }
}
