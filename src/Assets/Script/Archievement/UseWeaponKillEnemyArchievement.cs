/*
 * Achievement for kills with one chosen weapon. Each daily reset picks a weapon and stores its
 * index in WeaponPref.propertyList, and the description fills in that weapon's name and
 * targetCount.
 */
using UnityEngine;
using System.Linq;
using System;

[CreateAssetMenu(fileName = "UseWeaponKillEnemyArchievement",
    menuName = "StickmanArcher/Achievement_UseWeaponKillEnemyArchievement", order = 1)]
public class UseWeaponKillEnemyArchievement : ArchievementInterface
{
    [NonSerialized]
    public GameIntegerPreference weaponID = new GameIntegerPreference("Achievement_WeaponID");
    public override string description()
    {
        var property = WeaponPref.propertyList[weaponID.getValue()];
        return string.Format(GameLanguage.getText("AchievementUseWeaponKillEnemy"), property.name, targetCount);
    }

    public override void resetArchievement()
    {
        var propertyAvaiables = WeaponPref.propertyList.Where(a => a.isTakeOwn()).ToArray();
        var propertyNotAvaiable = WeaponPref.propertyList.Where(a => !a.isTakeOwn()).ToArray();

        var selectProperty = propertyAvaiables[UnityEngine.Random.Range(0, propertyAvaiables.Length)];
        // Random.Range(0, 2) yields 0 or 1, so when some weapons are not owned there is an even
        // chance that the cheapest unowned one replaces the random owned pick.
        if (propertyNotAvaiable.Length > 0 && UnityEngine.Random.Range(0, 2) == 0)
            selectProperty = propertyNotAvaiable.OrderBy(a => a.cost).FirstOrDefault();
        int index = WeaponPref.propertyList.ToList().IndexOf(selectProperty);
        weaponID.setValue(index);
    }
}
