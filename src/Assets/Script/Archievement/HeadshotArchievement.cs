/*
 * Headshot achievement asset; the localized "AchievementHeadShot" text gets targetCount at {0},
 * and the daily reset needs no extra work.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "HeadshotArchievement",
    menuName = "StickmanArcher/Achievement_HeadshotArchievement", order = 1)]
public class HeadshotArchievement : ArchievementInterface {
    public override string description()
    {
        return string.Format(GameLanguage.getText("AchievementHeadShot"), targetCount);
    }

    public override void resetArchievement()
    {
       
    }
}
