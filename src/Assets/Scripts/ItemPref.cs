/*
 * Keeps the player's stock of four consumable items in PlayerPrefs, one integer key per item, read
 * with a default of 1 when unset.
 */
using UnityEngine;

public static class ItemPref{
	public static string healthItem = "healthItem";

	public static int getHealthItem(){
		// A fresh install starts with one health item.
		return PlayerPrefs.GetInt (healthItem, 1);
	}

	public static void addHealthItem (int value) {
		// Adds value, which may be negative, to the current count and saves right away so the
		// stock survives a crash.
		PlayerPrefs.SetInt (healthItem, Mathf.Max (getHealthItem () + value));
		PlayerPrefs.Save ();
	}

	public static string superdamageItem = "superdamageItem";

	public static int getSuperDamageItem(){
		return PlayerPrefs.GetInt (superdamageItem, 1);
	}

	public static void addSuperDamageItem (int value) {
		PlayerPrefs.SetInt (superdamageItem, Mathf.Max (getSuperDamageItem () + value));
		PlayerPrefs.Save ();
	}

	public static string shieldItem = "shieldItem";

	public static int getShieldItem(){
		return PlayerPrefs.GetInt (shieldItem, 1);
	}

	public static void addShieldItem (int value) {
		// Called with -1 when a shield is used and +1 when one is bought.
		PlayerPrefs.SetInt (shieldItem, Mathf.Max (getShieldItem () + value));
		PlayerPrefs.Save ();
	}

	public static string freezeItem = "freezeItem";

	public static int getFreezeItem(){
		return PlayerPrefs.GetInt (freezeItem, 1);
	}

	public static void addFreezeItem (int value) {
		PlayerPrefs.SetInt (freezeItem, Mathf.Max (getFreezeItem () + value));
		PlayerPrefs.Save ();
	}
}
