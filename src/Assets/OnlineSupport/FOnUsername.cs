/*
 * Keeps the player's display name and a generated player ID in PlayerPrefs. The name is read and
 * written straight through, while the ID is made once, saved, and then cached in a static field
 * for the rest of the session.
 */
using System.Linq;
using UnityEngine;

public static class FOnUsername
{
    /// <summary>
    /// Holds the ID after the first read, so PlayerPrefs is read only once per session.
    /// </summary>
    private static string cachedId;
    static string UsernameKey = "OnlineUsername";
    public static string getUsername() => PlayerPrefs.GetString(UsernameKey, string.Empty);
    public static void setUsername(string newValue)
    {
        PlayerPrefs.SetString(UsernameKey, newValue);
        PlayerPrefs.Save();
    }
    public static string userId
    {
        get
        {
            // PlayerPrefs returns the null default when the key was never saved; the next check
            // treats null and empty alike.
            if (cachedId == null) cachedId = PlayerPrefs.GetString(UsernameKey + "ID", null);
            if (cachedId == null || cachedId.Length == 0)
            {
                const string chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";
                // Picks 12 characters, each from index 0 to 35 because Random.Range with ints
                // excludes the upper bound.
                cachedId = new string(Enumerable.Repeat(chars, 12)
                    .Select(s => s[Random.Range(0, s.Length)]).ToArray());

                // Saving right away keeps the same ID on later launches.
                PlayerPrefs.SetString(UsernameKey + "ID", cachedId);
                PlayerPrefs.Save();
            }
            return cachedId;
        }
    }
}
