/*
 * Grants a fixed bundle of coins and consumable items when bought, taking its price and discount
 * from the ShopPackageFunction entry chosen by packageInfo. buyPackage adds only the nonzero
 * amounts. It then refreshes every coin and item-count display found in the scene so the new
 * totals show at once.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "ShopPackage", menuName = "StickmanArcher/ShopPackage", order = 1)]
public class CoinAndItemsPackage : ShopPackageInterface
{
    /// <summary>
    /// Index into ShopPackageFunction.packageInfo; the price methods, sale and globalInfo all read
    /// this same entry.
    /// </summary>
    public int packageInfo;
    public int coin;
    public int healthItem;
    public int superDamageItem;
    public int shieldItem;
    public int freezeItem;
    public override string oldPrice()
    {
        return ShopPackageFunction.packageInfo[packageInfo].rawCost + " $";
    }

    public override string newPrice()
    {
        return ShopPackageFunction.packageInfo[packageInfo].cost.getValue() + " $";
    }

    public override int sale()
    {
        return ShopPackageFunction.packageInfo[packageInfo].sale.getValue();
    }

    /// <summary>
    /// Always true, so this bundle can be bought any number of times, whereas a weapons package
    /// stops once its weapons are owned.
    /// </summary>
    public override bool isAvailableToBuy()
    {
        return true;
    }
    public override void buyPackage()
    {
        if (coin > 0)
        {
            GamePref.addCoin(coin);
            CoinController[] coins = FindObjectsOfType<CoinController>();
            foreach (CoinController coinUI in coins)
            {
                coinUI.updateUI(0, 0.6f);
            }
            ShopCoinController[] shopCoins = FindObjectsOfType<ShopCoinController>();
            foreach (ShopCoinController coinUI in shopCoins)
            {
                coinUI.updateCoinUI(0.6f, 0);
            }

        }
        if (healthItem > 0)
        {
            ItemPref.addHealthItem(healthItem);

        }
        if (superDamageItem > 0)
        {
            ItemPref.addSuperDamageItem(superDamageItem);

        }
        if (shieldItem > 0)
        {
            ItemPref.addShieldItem(shieldItem);

        }
        if (freezeItem > 0)
        {
            ItemPref.addFreezeItem(freezeItem);

        }
        // Item counters are refreshed even when only coins were granted.
        ItemNumberCountController[] itemCounts = FindObjectsOfType<ItemNumberCountController>();
        foreach (ItemNumberCountController countnum in itemCounts)
        {
            countnum.UpdateNumberCount();

        }
    }

    public override ShopPackageFunction.ShopPackageInfo globalInfo()
    {
        return ShopPackageFunction.packageInfo[packageInfo];
    }
}
