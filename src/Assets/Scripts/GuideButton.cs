/*
 * Resets the in-game guide flags, selects weapon 0 and left hand, and loads the playing scene.
 */
using UnityEngine;
using med;

public class GuideButton : MonoBehaviour
{
    public void startGuide()
    {
        GuidePref.resetGuide();
        WeaponPref.propertyList[0].setActive();
        GamePref.setLeftHand(true);
        SceneManager.playingScene();
    }
}
