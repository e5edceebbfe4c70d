// Stands in for Unity's prefab file Resources/Achievement.prefab: the daily achievements popup
// (ArchievementController with its Animator) and the one AchievementItemController template that the
// popup copies for every achievement of ArchievementList, with the button wiring the prefab holds.
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;

public static partial class Game
{
    static void registerAchievement()
    {
        prefabs.Add(() => Host.RegisterPrefab("Achievement", Host.Asset<GameObject>(buildAchievement)));
    }

    static GameObject buildAchievement()
    {
        GameObject popup = make("Achievement", null, typeof(Animator), typeof(ArchievementController));
        ArchievementController controller = popup.GetComponent<ArchievementController>();
        languageText("Title", popup, "AchievementTitle");
        Button close = make<Button>("Close", popup, typeof(Image));
        close.onClick.AddListener(controller.hide);
        close.onClick.AddListener(controller.deactive); // the event at the end of the hide clip

        // the template: its order, description, progress (text and bar), reward coins, and claim or not yet
        AchievementItemController item = make<AchievementItemController>("Item", make("List", popup));
        label("Text", make("Order", item.gameObject));
        label("Description", item.gameObject);
        GameObject count = make("Count", item.gameObject);
        label("Text", count);
        make<Image>("Top", make("Process", count, typeof(Image)));
        label("Text", make("Coin", item.gameObject, typeof(Image)));
        button("Claim", item.gameObject, "AchievementClaim", item.claim);
        make<Image>("Nonclaim", item.gameObject);
        return popup;
    }
}
