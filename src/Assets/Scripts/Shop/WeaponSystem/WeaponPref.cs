/*
 * Static catalogue of the ten shop weapons, together with each player's weapon state in
 * PlayerPrefs. A single shared key "WP.a" holds the ID of the equipped weapon, so setting one
 * weapon active implicitly deactivates all the others. Each weapon also has its own owned flag
 * under "WP.t" plus its code. Weapon 0 counts as owned without any key, and is the active one when
 * no active ID is stored.
 */
using UnityEngine;

public static class WeaponPref{

    /// <summary>
    /// Each entry's ID equals its index, which WeaponItemController relies on when it looks up
    /// propertyList[WeaponID]. Arguments are ID, code (used for the sprite and the owned key),
    /// name, cost, bar fill, delay text and rich-text power. Localized texts are fetched once, when
    /// the class is first initialised.
    /// </summary>
    public static WeaponProperty[] propertyList = {
        new WeaponProperty(0, "StickmanArcher", GameLanguage.getText("ShopWeaponArcherName"), 1000, 0.3f, "0.2s", "x2 <color=#73d0de>" + GameLanguage.getText("ShopWeaponPropertyPowerTypeNumber") + "</color>"),
        new WeaponProperty(1, "StickmanAxe", GameLanguage.getText("ShopWeaponAxeName"), 5000, 0.5f, "0.35s", "x2 <color=#73d0de>" + GameLanguage.getText("ShopWeaponPropertyPowerTypeDamage") + "</color>"),
        new WeaponProperty(2, "StickmanKnife", GameLanguage.getText("ShopWeaponKnifeName"), 4000, 0.5f, "0.3s", "x2 <color=#73d0de>" + GameLanguage.getText("ShopWeaponPropertyPowerTypeNumber") + "</color>"),
        new WeaponProperty(3, "StickmanTenis", GameLanguage.getText("ShopWeaponTenisName"), 2000, 0.2f, "0.15s", "x3 <color=#73d0de>" + GameLanguage.getText("ShopWeaponPropertyPowerTypeNumber") + "</color>"),
        new WeaponProperty(4, "StickmanSpear", GameLanguage.getText("ShopWeaponSpearName"), 3000, 0.3f, "0.15s", "x2 <color=#73d0de>" + GameLanguage.getText("ShopWeaponPropertyPowerTypeDamage") + "</color>"),
        new WeaponProperty(5, "StickmanGrenade", GameLanguage.getText("ShopWeaponGrenadeName"), 10000, 1f, "0.5s", "x2 <color=#73d0de>" + GameLanguage.getText("ShopWeaponPropertyPowerTypeDamage") + "</color>"),
        new WeaponProperty(6, "StickmanMagicCard", GameLanguage.getText("ShopWeaponMagicCardName"), 8000, 0.4f, "0.25s", "x3 <color=#73d0de>" + GameLanguage.getText("ShopWeaponPropertyPowerTypeNumber") + "</color>"),
        new WeaponProperty(7, "StickmanBrick", GameLanguage.getText("ShopWeaponBrickName"), 9000, 0.7f, "0.45s", "x2 <color=#73d0de>" + GameLanguage.getText("ShopWeaponPropertyPowerTypeDamage") + "</color>"),
        new WeaponProperty(8, "StickmanBottle", GameLanguage.getText("ShopWeaponBottleName"), 2500, 0.3f, "0.2s", "x2 <color=#73d0de>" + GameLanguage.getText("ShopWeaponPropertyPowerTypeDamage") + "</color>"),
        new WeaponProperty(9, "StickmanShovel", GameLanguage.getText("ShopWeaponShovelName"), 8000, 0.6f, "0.4s", "x2 <color=#73d0de>" + GameLanguage.getText("ShopWeaponPropertyPowerTypeDamage") + "</color>")
    };
    
    /// <summary>
    /// Returns the first entry whose ID matches the stored active ID, or null if it matches none
    /// (for example, a stored 12).
    /// </summary>
    public static WeaponProperty getCurrentActiveWeapon()
    {
        for(int i = 0; i < WeaponPref.propertyList.Length; i ++)
        {
            if(WeaponPref.propertyList[i].isActive())
            {
                return WeaponPref.propertyList[i];
            }
        }
        
        return null;
    }
    
    static string activeKey = "WP.a";
    static string takeOwnKey = "WP.t";
    
    public class WeaponProperty
    {
        public string code, name;
        public string delayPerShot;
        public string power;
        public float damagePoint;
        public int ID, cost;
        
        public WeaponProperty(int ID, string code, string name, int cost, float damagePoint, string delay, string power)
        {
            this.ID = ID;
            this.code = code;
            this.cost = cost;
            this.name = name;
            this.damagePoint = damagePoint;
            this.delayPerShot = delay;
            this.power = power;
        }
        
        public bool isActive()
        {
            // A missing key reads as 0, so weapon 0 is active by default.
            return PlayerPrefs.GetInt(activeKey, 0) == ID;
        }
        
        public void setActive()
        {
            PlayerPrefs.SetInt(activeKey, ID);
            PlayerPrefs.Save();
        }
        
        public bool isTakeOwn()
        {
            // Weapon 0 is always owned and never needs a stored flag.
            if(ID == 0)
                return true;
            return PlayerPrefs.GetInt(takeOwnKey + code, 0) == 1;
        }
        
        /// <summary>
        /// With buyForAds set, the weapon is marked owned and saved without checking or charging
        /// coins.
        /// </summary>
        public bool buy(bool buyForAds = false)
        {
            if(buyForAds)
            {
                PlayerPrefs.SetInt(takeOwnKey + code, 1);
                PlayerPrefs.Save();
                return true;
            }
            else
            {
                // For example, with 4500 coins the knife (cost 4000) becomes owned and 500 coins
                // remain. With 3999 coins the purchase returns false and nothing changes.
                if(GamePref.getCoin() >= cost)
                {
                    PlayerPrefs.SetInt(takeOwnKey + code, 1);
                    GamePref.addCoin(-cost);
                    return true;
                }
                return false;
            }
        }
    }
}
