/*
 * Drives an achievements button. Tapping it opens the shared popup. Its "HighLight" child shows
 * whenever an achievement is complete but not yet claimed today, and it is refreshed on enable or
 * through UpdateButton.
 */
using UnityEngine;
using UnityEngine.UI;

public class AchievementButtonController : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

    }

    public void showAchievement()
    {
        ArchievementController.showAchievementPopup();
    }

    void OnEnable()
    {
        UpdateContent();
    }
    public void UpdateContent()
    {
        if (ArchievementList.instance.hasUnClaimedAchievement())
        {
            transform.Find("HighLight").gameObject.SetActive(true);
        }else
        {
            transform.Find("HighLight").gameObject.SetActive(false);
        }
    }

    public static void UpdateButton()
    {
        var buttons = FindObjectsOfType<AchievementButtonController>();
        foreach (var b in buttons)
        {
            b.UpdateContent();
        }
    }
}
