/*
 * Holds the fixed list of nine shop packages as the player sees them: a title, the item prefab
 * names to display, and lazily loaded resources. Each entry's pakagePrefab string names both its
 * icon sprite and its ShopPackageInterface asset under Resources, and that asset supplies price,
 * sale, availability and purchase. Entries are matched by array position with
 * ShopPackageFunction.packageInfo, so adding, removing or reordering one here changes which price
 * each package uses. The array is built once in the static constructor, so titles use the game
 * language active at first access.
 */
using UnityEngine;

public static class ShopItemPackagesPref
{

    public class ItemPackageInfo
    {
        public string pakagePrefab;
        public string title;
        public string description;
        /// <summary>
        /// Names of Resources prefabs that the sale popup instantiates, one per displayed item.
        /// </summary>
        public string[] items;
        private Sprite _iconSprite;
        public Sprite iconSprite
        {
            get
            {
                // The sprite is loaded as "img_" plus pakagePrefab on first use and then cached; a
                // failed load leaves the field null, so the load is retried on the next access.
                if (_iconSprite == null)
                {
                    _iconSprite = Resources.Load<Sprite>("img_" + pakagePrefab);
                }
                return _iconSprite;
            }
        }
        private ShopPackageInterface _globalInfo;
        public ShopPackageInterface globalInfo
        {
            get
            {
                if (_globalInfo == null)
                {
                    // Loads the package's purchase logic as "script_" plus pakagePrefab, with the
                    // same cache-and-retry behaviour as the icon.
                    _globalInfo = Resources.Load<ShopPackageInterface>("script_" + pakagePrefab);
                }
                return _globalInfo;
            }
        }
    }
    public static ItemPackageInfo[] packageInfo;

    static ShopItemPackagesPref()
    {

        // Indexes 0 to 8 here pair with PackageItem0 to PackageItem8 in ShopPackageFunction; the
        // first five are weapon bundles and the last four are coin and item bundles.
        packageInfo = new ItemPackageInfo[] {


            new ItemPackageInfo() {
                pakagePrefab = "Pakage_TenisSpearKnife",
                title = GameLanguage.getText("PackageWeapon") + " 1",
                description ="Weapons: Tenis + Spear + Knife",
                items  = new string[]{  "PackWeaponTenis","PackWeaponSpear","PackWeaponKnife"}
                },
            new ItemPackageInfo() {
                pakagePrefab = "Pakage_AxeGrenadeMagicCard",
                title = GameLanguage.getText("PackageWeapon") + " 2",
                description ="Weapons: Axe + Grenade + Magic Card",
                items  = new string[]{  "PackWeaponAxe","PackWeaponGrenade","PackWeaponMagicCard"}
            },
            new ItemPackageInfo() {
                pakagePrefab = "Pakage_BottleShovelBrick",
                title = GameLanguage.getText("PackageWeapon") + " 3",
                description ="Weapons: Bottle + Shovel + Brick",
                items  = new string[]{  "PackWeaponBottle","PackWeaponShovel","PackWeaponBrick"}
            },
            new ItemPackageInfo() {
                pakagePrefab = "Pakage_BrickShovelAxe",
                title = GameLanguage.getText("PackageWeapon") + " 4",
                description ="Weapons: Brick + Shovel + Axe",
                items  = new string[]{  "PackWeaponBrick","PackWeaponShovel","PackWeaponAxe"}
            },
            new ItemPackageInfo() {
                pakagePrefab = "Pakage_TenisBottleMagicCard",
                title = GameLanguage.getText("PackageWeapon") + " 5",
                description ="Weapons: Tenis + Bottle + Magic Card",
                items  = new string[]{  "PackWeaponTenis","PackWeaponBottle","PackWeaponMagicCard"}
            },
            new ItemPackageInfo() {
                pakagePrefab = "Pakage_4kCoin10Health15SuperDamage",
                title = GameLanguage.getText("PackageItemAndCoin") + " 1",
                description ="Combo: 4000 Coins + 10 Health item + 15 Superdamage item",
                items  = new string[]{  "Pack10HealthItem","PackCoinItem","Pack15SuperDamageItem"}
            },
            new ItemPackageInfo() {
                pakagePrefab = "Pakage_4kCoin15SuperDamage15Shield",
                title = GameLanguage.getText("PackageItemAndCoin") + " 2",
                description ="Combo: 4000 Coins + 15 Superdamage item + 15 Shield",
                items  = new string[]{  "Pack15SuperDamageItem","PackCoinItem","Pack15ShieldItem"}
            },
            new ItemPackageInfo() {
                pakagePrefab = "Pakage_4kCoin15Shield15Freeze",
                title = GameLanguage.getText("PackageItemAndCoin") + " 3",
                description ="Combo: 4000 Coins + 15 Shield item + 15 Freeze item",
                items  = new string[]{  "Pack15ShieldItem","PackCoinItem","Pack15FreezeItem"}
            },
            new ItemPackageInfo() {
                pakagePrefab = "Pakage_15Health15SuperDamage15Shield15Freeze",
                title = GameLanguage.getText("PackageItemAndCoin") + " 4",
                description ="Combo: 15 x All Item",
                items  = new string[]{  "Pack15HealthItem","Pack15SuperDamageItem","Pack15ShieldItem","Pack15FreezeItem"}
            }
        };

    }


}
