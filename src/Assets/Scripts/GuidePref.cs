/*
 * Four persistent flags, each defaulting to false, record which tutorials are finished. resetGuide
 * clears the three in-game ones but leaves GuideStartGame, so the start menu guide is not shown
 * again.
 */
using UnityEngine;

public static class GuidePref
{
    public static GameBooleanPreference GuideStartGame = new GameBooleanPreference("StartGuideKey", false);
    public static GameBooleanPreference GuideAimingAction = new GameBooleanPreference("AimGuideKey", false);
    public static GameBooleanPreference GuideBoomAction = new GameBooleanPreference("BoomGuideKey", false);
    public static GameBooleanPreference GuideAimingItem = new GameBooleanPreference("AimItemKey", false);

    public static void resetGuide()
    {
        GuideAimingAction.setValue(false);
        GuideBoomAction.setValue(false);
        GuideAimingItem.setValue(false);
    }
}
