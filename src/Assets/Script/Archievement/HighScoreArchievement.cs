/*
 * High-score achievement asset; the localized "AchievementHighScore" text gets targetCount at {0},
 * and the daily reset needs no extra work.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "HighScoreArchievement", 
    menuName = "StickmanArcher/Achievement_HighScoreArchievement", order = 1)]
public class HighScoreArchievement : ArchievementInterface {
    public override string description()
    {
        return string.Format(GameLanguage.getText("AchievementHighScore"), targetCount);
    }

    

    public override void resetArchievement()
    {
    }
}
