/*
 * Buy-coins achievement asset; the localized "AchievementBuyCoins" text is used as is, and the
 * daily reset needs no extra work.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "BuyCoinsAchievement",
    menuName = "StickmanArcher/Achievement_BuyCoinsAchievement", order = 1)]
public class BuyCoinsArchievement : ArchievementInterface {
    public override string description()
    {
        return GameLanguage.getText("AchievementBuyCoins");
    }

    public override void resetArchievement()
    {
       
    }
}
