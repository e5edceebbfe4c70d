// Stands in for the shop's prefabs that Unity keeps under Resources/: `ShopCoins` (the shop: weapons,
// coin packs, items for coins and item packages), `SalePopup` (the day's sale) and the `Pack*` items
// that the sale popup shows; each with the objects, fields and button wiring that the scripts look up.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.StandIn;
using UnityEngine.UI;

public static partial class Game
{
    /// <summary>
    /// Each name becomes the prefab "PackWeapon"+name, and packWeapon looks up the weapon whose
    /// code is "Stickman"+name.
    /// </summary>
    static readonly string[] packWeapons = { "Axe", "Knife", "Tenis", "Spear", "Grenade", "MagicCard", "Brick", "Bottle", "Shovel" };
    /// <summary>
    /// Each row holds a prefab and object name (column 0) and the text its label shows (column 1).
    /// </summary>
    static readonly string[,] packItems = { { "Pack10HealthItem", "10 Health" }, { "Pack15HealthItem", "15 Health" },
        { "Pack15SuperDamageItem", "15 Super Damage" }, { "Pack15ShieldItem", "15 Shield" }, { "Pack15FreezeItem", "15 Freeze" },
        { "PackCoinItem", "4000 Coins" } };

    /// <summary>
    /// Game's static constructor calls this because its name starts with "register". It only queues
    /// actions in prefabs, and start() runs them again after Host.Reset on every new game.
    /// </summary>
    static void registerShop()
    {
        // The builder method itself is handed over here; it is not called at this point.
        prefabs.Add(() => Host.RegisterPrefab("ShopCoins", Host.Asset(shopCoins)));
        prefabs.Add(() => Host.RegisterPrefab("SalePopup", Host.Asset(salePopup)));
        // Since C# 5, a foreach variable is new on each pass, so each lambda keeps its own weapon
        // name.
        foreach (string weapon in packWeapons)
            prefabs.Add(() => Host.RegisterPrefab("PackWeapon" + weapon, Host.Asset(() => packWeapon(weapon))));
        for (int i = 0; i < packItems.GetLength(0); i++)
        {
            // These are declared inside the loop so each lambda captures its own row. Capturing i
            // instead would read packItems with i equal to the row count, which is out of range.
            string name = packItems[i, 0], text = packItems[i, 1];
            prefabs.Add(() => Host.RegisterPrefab(name, Host.Asset(() => packItem(name, text))));
        }
    }

    /// <summary>
    /// Builds ShopCoins: Panels holds the Close button and four tabs, and CollectedCoin holds three
    /// coin images. The controllers' fields are set directly because the scripts read them instead
    /// of searching.
    /// </summary>
    static GameObject shopCoins()
    {
        GameObject shop = make("ShopCoins", null, typeof(Animator), typeof(AudioSource)), panels = make("Panels", shop);
        GameObject coins = make("Coins", panels), collected = make("CollectedCoin", shop);
        label("NumberOfCoins", coins);
        make<Image>("Icon", coins);
        for (int i = 0; i < 3; i++) make<Image>("Coin" + i, collected);
        ShopCoinController controller = shop.AddComponent<ShopCoinController>();
        controller.collectedCoinSimulate = collected.AddComponent<CollectedCoinController>();
        controller.audioSource = shop.GetComponent<AudioSource>();
        make<Button>("Close", panels).onClick.AddListener(controller.close);

        // tab 0: the weapons, in a scroller
        ScrollRect weapons = make<ScrollRect>("Weapons", panels);
        languageText("Title", weapons.gameObject, "ShopTabWeapons");
        // Weapon items go under Weapons/Content, one for each entry of WeaponPref.propertyList,
        // with the array index as the weapon id.
        weapons.content = make<RectTransform>("Content", weapons.gameObject);
        for (int id = 0; id < WeaponPref.propertyList.Length; id++) weaponItem(id, weapons.content.gameObject);

        // tab 1: the coin packs; a pack's button buys it
        GameObject coinPanel = make("ShopCoinPanel", panels), content = make("Content", coinPanel);
        languageText("Title", coinPanel, "ShopTabCoins");
        // The price updater gets Content, the parent of the eight Pack buttons built below.
        coinPanel.AddComponent<ShopCoinPriceUpdate>().items = content.transform;
        for (int i = 0; i < 8; i++)
        {
            Button pack = make<Button>("Pack" + i, content);
            GameObject preview = make("Preview", pack.gameObject);
            languageText("Buyfirsttime", preview, "ShopFirstBuyDouble");
            label("NumberOfCoin", preview);
            label("Cost", preview);
            // pack is declared inside the loop, so each button passes its own transform, such as
            // Pack3's, to TouchButton.
            pack.onClick.AddListener(() => controller.TouchButton(pack.transform));
        }
        shop.AddComponent<ShopCoinFirstBuyController>();

        // tab 2: items for coins
        GameObject items = make("Items", panels);
        languageText("Title", items, "ShopTabItems");
        ItemShopController itemShop = items.AddComponent<ItemShopController>();
        // buys and names are parallel: index 3 pairs buySA with a button named "SuperDamage" and
        // the text id "ItemSuperDamage".
        UnityAction[] buys = { itemShop.buyShield, itemShop.buyHealth, itemShop.buyFreeze, itemShop.buySA };
        string[] names = { "Shield", "Health", "Freeze", "SuperDamage" };
        for (int i = 0; i < buys.Length; i++)
        {
            Button item = make<Button>(names[i], items);
            languageText("Name", item.gameObject, "Item" + names[i]);
            item.onClick.AddListener(buys[i]);
        }

        // tab 3: the item packages
        GameObject packages = make("Packages", panels);
        languageText("Title", packages, "ShopTabPackages");
        // There is one package for each packageInfo entry, and its index is the packageID. Its Buy
        // object carries ButtonLurchController rather than a Button.
        for (int i = 0; i < ShopItemPackagesPref.packageInfo.Length; i++)
        {
            GameObject package = make("Package" + i, packages), packageContent = make("Content", package);
            label("Title", package);
            make<Image>("Image", packageContent);
            label("Sale", packageContent);
            label("Text", make("Buy", package, typeof(ButtonLurchController)));
            package.AddComponent<ShopItemPackageController>().packageID = i;
        }
        return shop;
    }

    // a weapon of the shop: locked with its cost and buy button, or owned with its use button or in-use mark
    static void weaponItem(int id, GameObject parent)
    {
        // The object name is the code with "Stickman" removed, so a code of "StickmanAxe" gives
        // the path …/Weapons/Content/Axe.
        GameObject item = make(WeaponPref.propertyList[id].code.Replace("Stickman", ""), parent);
        GameObject locked = make("Locked", item), enabled = make("Enabled", item);
        label("Name", item);
        make<Image>("Image", locked);
        make<Image>("Image", enabled);
        Button buy = make<Button>("Buy", locked), use = make<Button>("ActiveButton", enabled);
        label("Cost", buy.gameObject);
        languageText("Text", use.gameObject, "ShopUse");
        languageText("ActiveMark", enabled, "ShopInUse");
        // The same Info layout is shared with packWeapon, so shop items and sale items can be read
        // the same way.
        weaponInfo(item);
        WeaponItemController controller = item.AddComponent<WeaponItemController>();
        controller.WeaponID = id;
        buy.onClick.AddListener(controller.buyButtonClicked);
        use.onClick.AddListener(controller.activeButtonClicked);
    }

    /// <summary>
    /// Damage's value is an image under Value, while Delay and Power each show a text Value.
    /// </summary>
    static void weaponInfo(GameObject item)
    {
        GameObject info = make("Info", item);
        make<Image>("Image", make("Value", make("Damage", info)));
        label("Value", make("Delay", info));
        label("Value", make("Power", info));
    }

    static GameObject packWeapon(string weapon)
    {
        GameObject item = make("PackWeapon" + weapon, null);
        label("Name", item);
        make<Image>("Image", item);
        weaponInfo(item);
        // Array.FindIndex gives -1 when no weapon has the code "Stickman"+weapon.
        item.AddComponent<SalePopupWeaponItemController>().WeaponID = Array.FindIndex(WeaponPref.propertyList, w => w.code == "Stickman" + weapon);
        return item;
    }

    /// <summary>
    /// A sale popup item: an Image with a fixed label taken from its packItems row.
    /// </summary>
    static GameObject packItem(string name, string text)
    {
        GameObject item = make(name, null, typeof(Image));
        label("Text", item, text);
        return item;
    }

    /// <summary>
    /// Builds SalePopup: Content holds the title, a scroller whose content is ScrollPanel/Content,
    /// and a buy button with Text and Sale labels. It also holds Close and the SalePercent label
    /// that becomes controller.saleText.
    /// </summary>
    static GameObject salePopup()
    {
        GameObject popup = make("SalePopup", null, typeof(Animator)), content = make("Content", popup);
        languageText("Title", content, "SaleTitle");
        ScrollRect scroll = make<ScrollRect>("ScrollPanel", content);
        scroll.content = make<RectTransform>("Content", scroll.gameObject);
        Button buy = make<Button>("Button", content), close = make<Button>("Close", content);
        label("Text", buy.gameObject);
        label("Sale", buy.gameObject);
        SalePopupController controller = popup.AddComponent<SalePopupController>();
        controller.saleText = label("SalePercent", content);
        buy.onClick.AddListener(controller.clickedBuy);
        // closing plays the hide animation, whose last frame's event deactivates the popup
        close.onClick.AddListener(controller.hide);
        // UnityEvent listeners run in the order they were added, so deactive runs right after hide
        // on the same click.
        close.onClick.AddListener(controller.deactive);
        return popup;
    }
}
