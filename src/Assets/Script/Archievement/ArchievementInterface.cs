/*
 * Base asset for one daily achievement. targetCount, initValue and rewardCoin are serialized asset
 * fields, while progress, claim date and last reset date live in PlayerPrefs under id_name plus
 * "value", "time" and "check". init resets progress and calls the subclass hook when the stored
 * reset date is not today's local "dd/MM/yyyy" string. setPicked pays rewardCoin at most once per
 * such day and refreshes every CoinController.
 */
using UnityEngine;

public abstract class ArchievementInterface : ScriptableObject
{
	public int targetCount;
	public int initValue;

	public int rewardCoin;
	[System.NonSerialized]
	public int id;

    public string id_name;

    #region DB Entity
    private GameIntegerPreference _value;
    private GameStringPreference _time;
    private GameStringPreference _check;
    #endregion

    public abstract string description();

    public abstract void resetArchievement();

    public void init()
    {
        UpdateTodayAchievement();
    }

    public GameIntegerPreference value
    {
        get
        {
            if(_value == null)
            {
                _value = new GameIntegerPreference(id_name + "value", initValue);
            }
            return _value;
        }
    }

    public GameStringPreference time
    {
        get
        {
            if (_time == null)
            {
                _time = new GameStringPreference(id_name + "time", null);
            }
            return _time;
        }
    }

    public GameStringPreference check
    {
        get
        {
            if (_check == null)
            {
                _check = new GameStringPreference(id_name + "check", null);
            }
            return _check;
        }
    }

    public void addCount(int count)
    {
        value.setValue(value.getValue() + count);
    }

    public void setPicked()
    {
        if (isPickedRewardToday())
        {
            return;
        }

        // This claim date string is what isPickedRewardToday compares against, so the payout below
        // happens once until the local date changes.
        string now = System.DateTime.Now.ToString("dd/MM/yyyy");
        time.setValue(now);
        GamePref.addCoin(rewardCoin);

        CoinController[] coins = GameObject.FindObjectsOfType<CoinController>();
        foreach (var coin in coins)
        {
            coin.updateUI(0, 0.6f);
        }
    }

    public bool isPickedRewardToday()
    {
        string now = System.DateTime.Now.ToString("dd/MM/yyyy");
        return time.getValue().Equals(now);
    }

    void UpdateTodayAchievement()
    {
        string now = System.DateTime.Now.ToString("dd/MM/yyyy");
        if (!check.getValue().Equals(now))
        {
            check.setValue(now);
            // Progress restarts from initValue, not from zero.
            value.setValue(initValue);
            resetArchievement();
        }
    }
}
