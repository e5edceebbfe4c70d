/*
 * Kill-enemy achievement asset; the localized "AchievementKillEnemy" text gets targetCount at {0},
 * and the daily reset needs no extra work.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "KillEnemyArchievement",
    menuName = "StickmanArcher/Achievement_KillEnemyArchievement", order = 1)]
public class KillEnemyArchievement : ArchievementInterface {
    public override string description()
    {
        return string.Format(GameLanguage.getText("AchievementKillEnemy"), targetCount);
    }

    public override void resetArchievement()
    {
       
    }
}
