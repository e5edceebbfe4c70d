/*
 * Two-player-mode achievement asset; the localized "AchievementPlayTwoPlayerMode" text gets
 * targetCount at {0}, and the daily reset needs no extra work.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "PlayTwoPlayerModeArchievement",
    menuName = "StickmanArcher/Achievement_PlayTwoPlayerModeArchievement", order = 1)]
public class PlayTwoPlayerModeArchievement : ArchievementInterface
{
	public override string description()
	{
		return string.Format(GameLanguage.getText("AchievementPlayTwoPlayerMode"), targetCount);
	}

	public override void resetArchievement()
	{
	}
}
