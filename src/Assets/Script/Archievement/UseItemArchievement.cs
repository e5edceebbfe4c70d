/*
 * Item-use achievement asset; the localized "AchievementUseItem" text gets targetCount at {0},
 * with no extra daily reset work.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "UseItemArchievement",
    menuName = "StickmanArcher/Achievement_UseItemArchievement", order = 1)]
public class UseItemArchievement : ArchievementInterface
{
	public override string description()
	{
		return string.Format(GameLanguage.getText("AchievementUseItem"), targetCount);
	}

	public override void resetArchievement()
	{
		
	}
}
