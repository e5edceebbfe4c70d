/*
 * Builds and shows the achievement popup. Awake clones one row per list entry from a single
 * template child. UpdateView shows, for each achievement type, only the first entry not yet
 * claimed today, so tiers of a type appear one after another in list order. The static
 * showAchievementPopup reuses any popup already under a Canvas or loads the "Achievement" prefab,
 * then brings it to the front and sets the animator's "show" flag. Ads are hidden while the popup
 * is enabled.
 */
using UnityEngine;
using System.Linq;

public class ArchievementController : MonoBehaviour
{
    Animator _animator;
    AchievementItemController[] itemControllers;
    Animator myAnimator
    {
        get
        {
            if (_animator == null)
            {
                _animator = GetComponent<Animator>();
            }
            return _animator;
        }
    }
    void Awake()
    {
        // The template is found even when inactive. Clones go under its parent and the template is
        // then destroyed, so itemControllers[i].achievementID is i. This runs in Awake so the
        // array exists before OnEnable calls UpdateView.
        var itemImplate = transform.GetComponentInChildren<AchievementItemController>(true);
        itemImplate.gameObject.SetActive(false);
        itemControllers = new AchievementItemController[ArchievementList.instance.list.Length];
        for (int i = 0; i < ArchievementList.instance.list.Length; i++)
        {
            itemControllers[i] = Instantiate(itemImplate, itemImplate.transform.parent,false);
            itemControllers[i].achievementID = i;
            itemControllers[i].gameObject.SetActive(true);

        }
        Destroy(itemImplate.gameObject);
    }
    public void UpdateView()
    {
        for (int i = 0; i < itemControllers.Length; i++)
        {
            // Collects every row that shares entry i's type; the group is rebuilt once per member,
            // with the same result each time. Rows already claimed today hide themselves in their
            // own UpdateView.
            var array = itemControllers.Where(item => ArchievementList.instance.list[item.achievementID].type ==
                    ArchievementList.instance.list[i].type).ToArray();
            var itemHasInfo = array.Where(item => !ArchievementList.instance.list[item.achievementID].achievement.isPickedRewardToday()).ToArray();
           
            if (itemHasInfo.Length > 0)
            {
                itemHasInfo[0].gameObject.SetActive(true);
                itemHasInfo[0].UpdateView();
                for (int j = 1; j < itemHasInfo.Length; j++)
                {
                    itemHasInfo[j].gameObject.SetActive(false);
                }
            }
                
        }
    }

    void OnEnable()
    {
        GlobalFunction.showAds(false);
        UpdateView();
    }

    void OnDisable()
    {
        GlobalFunction.showAds(true);
    }

    public void show()
    {
        gameObject.SetActive(true);
        myAnimator.SetBool("show", true);
    }

    public void hide()
    {
        myAnimator.SetBool("show", false);
    }

    public void deactive()
    {
        gameObject.SetActive(false);
    }

    #region Static Method
    public static ArchievementController showAchievementPopup()
    {
        var available = getAvailableAchievementPopup();
        if (available == null)
        {
            var implate = Resources.Load<ArchievementController>("Achievement");
            // A new popup is placed under the Canvas with the highest sortingOrder.
            available = GameObject.Instantiate(implate, FindObjectsOfType<Canvas>()
                    .OrderBy(canvas => canvas.sortingOrder).LastOrDefault().transform, false);
               
        }
        available.transform.SetAsLastSibling();
        available.show();
        return available;
    }

    static ArchievementController getAvailableAchievementPopup()
    {
        var activePopups = GameObject.FindObjectsOfType<Canvas>();
        foreach (var popup in activePopups)
        {
            var components = popup.GetComponentsInChildren<ArchievementController>(true);
            for (int i = 0; i < components.Length; i++)
            {
                return components[i];
            }
        }

        return null;
    }

    #endregion
}
