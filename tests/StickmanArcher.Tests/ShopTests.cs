/*
 * Checks the shop through the same scripted clicks: weapon buying and activation, coin packs paid
 * through the test double of OpenIAB, fifty-coin items, and packages whose prices come from a sale
 * answer. The server's answer is faked by a temporary JSON file named in STUDIO_SERVER_FILE.
 * Because the package info is held in a static field, the constructor clears it so that each
 * test's run of the game asks for the sale again. Results are read from PlayerPrefs-backed prefs
 * and from the texts on the shop panels.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using OnePF;
using UnityEngine;
using Xunit;

// The shop (prefab ShopCoins: weapons, coin packs, items, packages) and the day's sale.
public class ShopTests : GameTest
{
    /// <summary>
    /// Clicking the start menu's shop button opens the shop panels.
    /// </summary>
    const string openShop = "click Canvas/Shop";   // the start menu's shop button: CoinController.showWeapons
    const string shop = "Canvas/ShopCoins(Clone)/Panels/";
    /// <summary>
    /// Each test instance gets its own temp file name, so the server answers written by different
    /// tests don't collide.
    /// </summary>
    readonly string answer = Path.Combine(Path.GetTempPath(), "studio-" + Guid.NewGuid() + ".json");

    // A new run of the game starts without the packages' prices and sales that an earlier test's run
    // asked of the studio's server (once a run).
    public ShopTests()
    {
        // Clears the private static cache by reflection, so the packages' prices are fetched
        // afresh instead of kept from an earlier test.
        typeof(ShopPackageFunction).GetField("_packageInfo", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
    }

    [Fact]
    public void weaponShopBuysWithEnoughCoinsShakesWithTooFewAndActivatesTheMatchStickman()
    {
        start();
        GamePref.addCoin(2000);
        run(openShop);
        // Traced: 2000 added to the starting 500 makes 2500; buying Tenis leaves 500, so it cost
        // 2000. The purchase also makes it the active weapon.
        run("click " + shop + "Weapons/Content/Tenis/Locked/Buy");
        Assert.Equal(500, GamePref.getCoin());
        Assert.Equal("StickmanTenis", WeaponPref.getCurrentActiveWeapon().code);
        Assert.Equal("In Use", text(shop + "Weapons/Content/Tenis/Enabled/ActiveMark"));
        Assert.Equal("500", text(shop + "Coins/NumberOfCoins"));
        run("click " + shop + "Weapons/Content/Axe/Locked/Buy");
        // Buying Axe with 500 coins is refused: the counter gets an iTween shake, no coins are
        // taken, and the weapon at index 1 stays unowned.
        Assert.NotNull(find<iTween>(shop + "Coins/NumberOfCoins"));
        Assert.Equal(500, GamePref.getCoin());
        Assert.False(WeaponPref.propertyList[1].isTakeOwn());
        run("click " + shop + "Weapons/Content/Archer/Enabled/ActiveButton");
        Assert.Equal("StickmanArcher", WeaponPref.getCurrentActiveWeapon().code);
        // Activating Archer turns Tenis's label back from "In Use" to "Use".
        Assert.Equal("Use", text(shop + "Weapons/Content/Tenis/Enabled/ActiveButton/Text"));
        run("click " + shop + "Weapons/Content/Tenis/Enabled/ActiveButton");
        run("click " + shop + "Close");
        run("click Canvas/SinglePlayer");
        // The match spawns the prefab of whichever weapon is active when play starts.
        Assert.NotNull(GameObject.Find("Canvas/Player(Clone)/Archer/StickmanTenis(Clone)"));
    }

    [Fact]
    public void coinPackIsUnpaidHereAndAPaidOneAddsItsCoinsDoubledOnTheFirstBuy()
    {
        start();
        run("click Canvas/Coin");   // the coin label opens the shop at its coin packs
        string pack = shop + "ShopCoinPanel/Content/Pack0/Preview/";
        // Pack 0 offers 7000 coins for 0.99 $.
        Assert.Equal(new[] { "7000", "0.99 $" }, new[] { text(pack + "NumberOfCoin"), text(pack + "Cost") });
        // With no paid answer queued, the purchase fails and the balance stays at 500.
        Assert.Contains("purchaseFailedEvent", run("click " + shop + "ShopCoinPanel/Content/Pack0"));
        Assert.Equal(500, GamePref.getCoin());
        // Queues one paid answer. The first buy adds the doubled 7000 (500 → 7500), after which
        // the pack shows 3500 and its Buyfirsttime marker is gone.
        OpenIAB.answerNextPurchasePaid();
        run("click " + shop + "ShopCoinPanel/Content/Pack0");
        Assert.Equal(7500, GamePref.getCoin());
        Assert.Equal("3500", text(pack + "NumberOfCoin"));
        Assert.Null(GameObject.Find(pack + "Buyfirsttime"));
        ArchievementList.ArchievementInfo buyCoins = ArchievementList.instance.list.First(a => a.type == (int)ArchievementType.BuyCoins);
        Assert.Equal(1, buyCoins.achievement.value.getValue());
        OpenIAB.answerNextPurchasePaid();
        run("click " + shop + "ShopCoinPanel/Content/Pack0");
        // The second paid buy adds the plain 3500: 7500 → 11000.
        Assert.Equal(11000, GamePref.getCoin());
    }

    [Fact]
    public void itemShopSellsShieldHealthFreezeAndSuperArrowForFiftyCoinsEach()
    {
        start();
        run(openShop);
        Assert.Equal("Super Damage", text(shop + "Items/SuperDamage/Name"));
        // Traced: four items at 50 each take 500 → 300, and each count goes from 1 to 2.
        foreach (string item in new[] { "Shield", "Health", "Freeze", "SuperDamage" })
            run("click " + shop + "Items/" + item);
        Assert.Equal(300, GamePref.getCoin());
        Assert.Equal(new[] { 2, 2, 2, 2 }, new[] { ItemPref.getShieldItem(), ItemPref.getHealthItem(), ItemPref.getFreezeItem(), ItemPref.getSuperDamageItem() });
        // 300 - 260 leaves 40, which is below 50, so the next buy is refused with a shake of the
        // coin label.
        GamePref.addCoin(-260);
        run("click " + shop + "Items/Shield");
        Assert.Equal(new[] { 40, 2 }, new[] { GamePref.getCoin(), ItemPref.getShieldItem() });
        Assert.NotNull(find<iTween>("Canvas/Coin"));
        run("click " + shop + "Close");
        run("click Canvas/SinglePlayer");
        Assert.Equal("2", text("Canvas/ItemPanel/shield/Number"));
    }

    [Fact]
    public void packagesShowTheServersSaleHideWhenBoughtOutBuyUnpaidAndTheSalePopupShowsOne()
    {
        // The fake answer gives every one of the nine packages a sale value of 70.
        File.WriteAllText(answer, "{ \"sale\": [70, 70, 70, 70, 70, 70, 70, 70, 70] }");
        Environment.SetEnvironmentVariable("STUDIO_SERVER_FILE", answer);
        start();
        // Once all three of these weapons are owned, package 0 is sold out and gets no panel.
        foreach (string weapon in new[] { "StickmanTenis", "StickmanSpear", "StickmanKnife" })
            WeaponPref.propertyList.First(w => w.code == weapon).buy(true);
        run(openShop);
        Assert.Null(GameObject.Find(shop + "Packages/Package0"));
        Assert.Equal(new[] { "Weapon Pack 2", "1.99 $", "65%" }, new[] { text(shop + "Packages/Package1/Title"),
            text(shop + "Packages/Package1/Buy/Text"), text(shop + "Packages/Package1/Content/Sale") });
        Assert.Equal(new[] { "0.99 $", "50%" }, new[] { text(shop + "Packages/Package5/Buy/Text"), text(shop + "Packages/Package5/Content/Sale") });
        // An unpaid purchase only logs its product id; coins and the health item stay unchanged.
        Assert.Contains("unpaid: archerfight_pack_pelsarex_099", run("click " + shop + "Packages/Package5/Buy"));
        Assert.Equal(new[] { 500, 1 }, new[] { GamePref.getCoin(), ItemPref.getHealthItem() });
        run("click Canvas/TodaySale");
        const string popup = "Canvas/SalePopup(Clone)/Content/";
        // The sale popup shows one package with its new price, its old price and the percent
        // saved.
        Assert.Equal(new[] { "1.99 $", "5.99 $", "65%" }, new[] { text(popup + "Button/Text"), text(popup + "Button/Sale"), text(popup + "SalePercent") });
        Assert.Equal("Grenade", text(popup + "ScrollPanel/Content/PackWeaponGrenade(Clone)/Name"));
        File.Delete(answer);
    }

    // ShopPackageInfo.setSale: the new price is the sale's share of the price, rounded to a whole number
    // less a cent (never the old price, never 0), and the percent shown is what the new price saves,
    // rounded to 5
    [Theory]
    [InlineData(5.99f, 30, 1.99f, 65), InlineData(4.99f, 95, 3.99f, 20)]
    [InlineData(0.99f, 50, 0.99f, 0), InlineData(1.99f, 0, 1.99f, 0), InlineData(1.99f, 100, 0f, 100)]
    public void saleSetsPriceAndPercentRounded(float price, int sale, float newPrice, int percent)
    {
        start();
        // Traced: 5.99 × 30 % = 1.797, which rounds to 2, less a cent gives 1.99; it saves 4/5.99
        // ≈ 66.8 %, which rounds to 65. For 4.99 at 95 %, 4.74 rounds to 5, and 4.99 would be the
        // old price, so the row expects 3.99, which saves about 20 %.
        var info = new ShopPackageFunction.ShopPackageInfo("test", price);
        info.setSale(sale);
        // Floats are compared to 3 decimal places.
        Assert.Equal(newPrice, info.cost.getValue(), 3);
        Assert.Equal(percent, info.sale.getValue());
    }

    [Fact]
    public void weaponsPackageIsForSaleWhileOneOfItsWeaponsIsNotOwned()
    {
        start();
        ShopPackageInterface package = ShopItemPackagesPref.packageInfo[0].globalInfo;
        // Package 0 stays for sale after two of its weapons are owned, and buyPackage makes it
        // unavailable.
        Assert.True(package.isAvailableToBuy());
        WeaponPref.propertyList.First(w => w.code == "StickmanTenis").buy(true);
        WeaponPref.propertyList.First(w => w.code == "StickmanSpear").buy(true);
        Assert.True(package.isAvailableToBuy());
        package.buyPackage();
        Assert.False(package.isAvailableToBuy());
    }

    // isHasSale: a package still for sale has a sale that is neither none nor all of the price
    [Fact]
    public void thereIsASaleWhenAPackageForSaleHasOneBetweenNoneAndAll()
    {
        start();
        // A fresh run has no sale. A 100 sale doesn't count, a 30 sale does, and buying the
        // package ends it.
        Assert.False(SalePopupController.isHasSale());
        ShopPackageFunction.packageInfo[5].setSale(100);
        Assert.False(SalePopupController.isHasSale());
        ShopPackageFunction.packageInfo[0].setSale(30);
        Assert.True(SalePopupController.isHasSale());
        ShopItemPackagesPref.packageInfo[0].globalInfo.buyPackage();
        Assert.False(SalePopupController.isHasSale());
    }
}
