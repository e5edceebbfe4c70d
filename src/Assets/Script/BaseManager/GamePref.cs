/*
 * Typed wrappers around PlayerPrefs, each bound to one key with a default returned when the key is
 * absent; every setter saves immediately. OrderIntegerPreference caches an int from a callback and
 * recomputes it only when a marker string from a second callback changes. OrderPreference just
 * reports and records such marker changes.
 */
using UnityEngine;
using System;

public class GameBooleanPreference
{
    string key;
    bool defaultValue;
    public GameBooleanPreference(string key, bool defaultValue = false)
    {
        this.key = key;
        this.defaultValue = defaultValue;
    }

    public bool getValue()
    {
        // Stored as 1 or 0; any other stored int reads as false.
        return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) == 1;
    }

    public void setValue(bool value)
    {
        PlayerPrefs.SetInt(key, value ? 1 : 0);
        PlayerPrefs.Save();
    }
}
public class GameIntegerPreference
{
    string key;
    /// <summary>
    /// Public, unlike the other wrappers' defaults, so callers can read or change it after
    /// construction.
    /// </summary>
    public int defaultValue;
    public GameIntegerPreference(string key, int defaultValue = 0)
    {
        this.key = key;
        this.defaultValue = defaultValue;
    }

    public int getValue()
    {
        return PlayerPrefs.GetInt(key, defaultValue);
    }

    public void setValue(int value)
    {
        PlayerPrefs.SetInt(key, value);
        PlayerPrefs.Save();
    }
}

public class GameFloatPreference
{
    string key;
    float defaultValue;

    public GameFloatPreference(string key, float defaultValue = 0)
    {
        this.key = key;
        this.defaultValue = defaultValue;
    }

    public float getValue()
    {
        return PlayerPrefs.GetFloat(key, defaultValue);
    }

    public void setValue(float value)
    {
        PlayerPrefs.SetFloat(key, value);
        PlayerPrefs.Save();
    }
}

public class GameStringPreference
{
    string key;
    string defaultValue;

    public GameStringPreference(string key, string defaultValue = null)
    {
        this.key = key;
        this.defaultValue = defaultValue;
    }

    public string getValue()
    {
        return PlayerPrefs.GetString(key, defaultValue);
    }

    public void setValue(string value)
    {
        PlayerPrefs.SetString(key, value);
        PlayerPrefs.Save();
    }
}

public class OrderIntegerPreference
{
    Func<int> intFetch;
    Func<string> orderFetch;

    string key;
    string orderKey;
    string data;
    int defaultValue;

    public OrderIntegerPreference(Func<int> intFetch, Func<string> orderFetch, string intKey, int defaultValue)
    {
        this.intFetch = intFetch;
        this.orderFetch = orderFetch;

        this.key = intKey;
        this.defaultValue = defaultValue;

        this.data = intKey + "value";
        this.orderKey = intKey + "order";
    }

    /// <summary>
    /// Recomputes when nothing is stored yet or when the stored marker differs from orderFetch().
    /// For example, with "B" stored and orderFetch returning "A", intFetch is called and its result
    /// is saved with "A", and later calls return it until the marker changes again. The int and
    /// marker are stored under intKey plus "value" and "order".
    /// </summary>
    public int getValue()
    {
        var orderValue = orderFetch();
        if (!PlayerPrefs.HasKey(data) || !PlayerPrefs.GetString(orderKey).Equals(orderValue))
        {
            UpdateValue(intFetch(), orderValue);
        }
        return PlayerPrefs.GetInt(data, defaultValue);
    }

    void UpdateValue(int value, string order)
    {
        PlayerPrefs.SetInt(data, value);
        PlayerPrefs.SetString(orderKey, order);
        PlayerPrefs.Save();
    }
}

public class OrderPreference
{
    Func<string> orderFetch;
    string orderKey;

    public OrderPreference(Func<string> orderFetch, string key)
    {
        this.orderFetch = orderFetch;
        this.orderKey = key;
        
    }

    public bool hasNew()
    {
        var orderValue = orderFetch();
        // A missing key counts as new, and hasNew stays true until Renew records the current
        // marker.
        return (!PlayerPrefs.HasKey(orderKey) || !PlayerPrefs.GetString(orderKey).Equals(orderValue));
    }
    public void Renew()
    {
        PlayerPrefs.SetString(orderKey, orderFetch());
        PlayerPrefs.Save();
    }
}
