/*
 * Keeps player progress in PlayerPrefs: best score, coin balance, counts of four item kinds and a
 * hand setting, saving right after every write. Add methods read the current value, add the change
 * and clamp at zero, so a negative change can spend stock but not go below zero; for example, 3
 * shields plus −5 stores 0.
 */
using UnityEngine;

static public class GamePref
{
    static string SCORE = "score";
    static string COIN = "Coin";

    static string SHIELD = "shield";
    static string HEALTH = "health";
    static string FREEZE = "freeze";
    static string SuperArrow = "superArrow";

    static string HAND = "Hand";

    static public void updateScore(int value)
    {
        // Only a higher value replaces the stored score, so it holds the best score seen.
        if(value > getScore())
        {
            PlayerPrefs.SetInt(SCORE, value);
            PlayerPrefs.Save();
        }
    }

    static public int getScore()
    {
        return PlayerPrefs.GetInt(SCORE, 0);
    }

    static public void addCoin(int value)
    {
        // Coins are stored as a string passed through EncryptString, not as a plain int.
        PlayerPrefs.SetString(COIN, EncryptString.SimpleEncrypt(Mathf.Max(0, getCoin() + value).ToString()));
        PlayerPrefs.Save();
    }

    static public int getCoin()
    {
        // With no stored coin key, the balance reads as 500.
        return PlayerPrefs.HasKey(COIN) ? 
            EncryptString.parseInteger(EncryptString.SimpleDecrypt(PlayerPrefs.GetString(COIN))) : 500;
    }

    static public int getShield()
    {
        return PlayerPrefs.GetInt(SHIELD, 0);
    }

    static public void addShield(int value)
    {
        PlayerPrefs.SetInt(SHIELD, Mathf.Max(0, getShield() + value));
        PlayerPrefs.Save();
    }

    static public int getHealth()
    {
        return PlayerPrefs.GetInt(HEALTH, 0);
    }

    static public void addHealth(int value)
    {
        PlayerPrefs.SetInt(HEALTH, Mathf.Max(0, getHealth() + value));
        PlayerPrefs.Save();
    }

    static public int getFreeze()
    {
        return PlayerPrefs.GetInt(FREEZE, 0);
    }

    static public void addFreeze(int value)
    {
        PlayerPrefs.SetInt(FREEZE, Mathf.Max(0, getFreeze() + value));
        PlayerPrefs.Save();
    }

    static public int getSA()
    {
        return PlayerPrefs.GetInt(SuperArrow, 0);
    }

    static public void addSA(int value)
    {
        PlayerPrefs.SetInt(SuperArrow, Mathf.Max(0, getSA() + value));
        PlayerPrefs.Save();
    }

    static public bool isLeftHand()
    {
        // An unset value reads as left hand, since 2 is both the default and the value stored for
        // left.
        return PlayerPrefs.GetInt(HAND, 2) == 2;
    }

    static public void setLeftHand(bool isLeft)
    {
        PlayerPrefs.SetInt(HAND, isLeft ? 2 : 1);
        PlayerPrefs.Save();
    }
}
