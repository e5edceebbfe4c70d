/*
 * Unlocks a set of weapons as one purchase, pricing itself from the ShopPackageFunction entry
 * chosen by packageInfo. Weapon names are matched case-insensitively against the codes in
 * WeaponPref.propertyList.
 */
using UnityEngine;
using System.Linq;

[CreateAssetMenu(fileName = "WeaponsPackage", menuName = "StickmanArcher/WeaponsPackage", order = 1)]
public class WeaponsPackage : ShopPackageInterface
{
    public int packageInfo;
    public string[] weaponNames;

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
    public override void buyPackage()
    {

        // Each listed weapon is bought through its own buy call; a name with no match is logged
        // and skipped, so the rest still unlock.
        foreach (string weaponName in weaponNames)
        {
            WeaponPref.WeaponProperty weapon = WeaponPref.propertyList.FirstOrDefault(w => w.code.Equals(weaponName, System.StringComparison.OrdinalIgnoreCase));
            if (weapon != null)
            {
                weapon.buy(true);
            }
            else
            {
                Debug.LogError("Not found weapon " + weaponName);
            }
        }
    }

    public override bool isAvailableToBuy()
    {
        // Scans in list order: the first unowned weapon returns true and the first unmatched name
        // returns false, so the result depends on which comes first. An empty list, or one whose
        // weapons are all owned, gives false.
        foreach (string weaponName in weaponNames)
        {
            WeaponPref.WeaponProperty weapon = WeaponPref.propertyList.FirstOrDefault(w => w.code.Equals(weaponName, System.StringComparison.OrdinalIgnoreCase));
            if (weapon != null)
            {
                if (!weapon.isTakeOwn())
                {
                    return true;
                }
            }
            else
            {
                return false;
            }
        }
        return false;
    }

    public override ShopPackageFunction.ShopPackageInfo globalInfo()
    {
        return ShopPackageFunction.packageInfo[packageInfo];
    }
}
