/*
 * Fills one row of the achievement popup from the list entry at achievementID: the description,
 * the reward, capped progress, and a Claim or Nonclaim child. The row hides itself once today's
 * reward is taken. claim pays out, then refreshes this row, the parent popup (which reveals the
 * next tier of the same type) and every achievement button.
 */
using UnityEngine;
using UnityEngine.UI;

public class AchievementItemController : MonoBehaviour {
    /// <summary>
    /// Index into ArchievementList.instance.list, set by ArchievementController when it clones the
    /// row template.
    /// </summary>
    public int achievementID;
	// Use this for initialization
	void Awake () {
	
	}
	
    public void UpdateView()
    {
        var info = ArchievementList.instance.list[achievementID];
        var countTransform = transform.Find("Count");
        var processImg = countTransform.Find("Process/Top").GetComponent<Image>();

        transform.Find("Description").GetComponentInChildren<Text>().text = info.achievement.description();
        transform.Find("Coin").GetComponentInChildren<Text>().text = info.achievement.rewardCoin.ToString();
        int countValue = info.achievement.value.getValue();
        // Progress text is capped at the target, so a count of 73 against a target of 50 reads
        // 50/50 in cyan, and the bar fill is clamped to 0..1.
        countTransform.GetComponentInChildren<Text>().text = "<color=\"#00ffff\">" + Mathf.Min(countValue,info.achievement.targetCount).ToString() +
            "</color>/" + info.achievement.targetCount.ToString();
        processImg.fillAmount = Mathf.Clamp((float)countValue / (float)info.achievement.targetCount, 0, 1);
        var claimTransform = transform.Find("Nonclaim");
        var goClaimTransform = transform.Find("Claim");
        transform.Find("Order").GetComponentInChildren<Text>().text = (info.type + 1).ToString();
        
        if (info.achievement.isPickedRewardToday())
        {
            gameObject.SetActive(false);
        }else
        if (countValue >= info.achievement.targetCount)
        {
            goClaimTransform.gameObject.SetActive(true);
            claimTransform.gameObject.SetActive(false);
        }
        else
        {
            goClaimTransform.gameObject.SetActive(false);
            claimTransform.gameObject.SetActive(true);
        }
    }

    void OnEnable()
    {
        UpdateView();
    }

    void OnDisable()
    {

    }

    public void claim()
    {
        var info = ArchievementList.instance.list[achievementID];
		info.achievement.setPicked();
        
        UpdateView();
        GetComponentInParent<ArchievementController>().UpdateView();
        AchievementButtonController.UpdateButton();
    }
}
