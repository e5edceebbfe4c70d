// Stands in for the prefab files VideoReward and Rate Me of the game's Resources folder, for the gameplay
// guide that Unity's match scene files hold (with the player's video pickup set to run a rewarded video),
// for the settings panel's Guide button, and for the cross-promotion icon (an NGUI widget) that
// PELSAREXGlobal keeps: the objects, field values and wiring that their scripts look up or call.
// The studio's cross-promotion JSON is example/promo.json, shipped beside the example with its blank icon.
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;

public static partial class Game
{
    static void registerExtras()
    {
        prefabs.Add(() => Host.RegisterPrefab("VideoReward", Host.Asset(videoRewardPrefab)));
        prefabs.Add(() => Host.RegisterPrefab("Rate Me", Host.Asset(rateMePrefab)));
    }

    // the reward after a watched video: two of the four items and the coins, collected at once
    static GameObject videoRewardPrefab()
    {
        VideoRewardController reward = make<VideoRewardController>("VideoReward", null, typeof(Popup));
        languageText("Title", reward.gameObject, "VideoRewardTitle");
        reward.item1 = rewardItem("Item1", reward.gameObject);
        reward.item2 = rewardItem("Item2", reward.gameObject);
        reward.coinItem = make<VideoRewardCoinContentController>("Coin", reward.gameObject);
        reward.coinItem.coin = label("Value", reward.coinItem.gameObject);
        reward.itemsInfo = new[] { "health", "super damage", "shield", "freeze" }
            .Select(item => new VideoRewardController.ItemInfo { name = item }).ToArray();
        button("Collect", reward.gameObject, "VideoRewardCollect", reward.collectButton);
        return reward.gameObject;
    }

    static VideoRewardItemContentController rewardItem(string name, GameObject parent)
    {
        VideoRewardItemContentController item = make<VideoRewardItemContentController>(name, parent);
        item.number = label("Number", item.gameObject);
        item.icon = make<Image>("Icon", item.gameObject);
        return item;
    }

    static GameObject rateMePrefab()
    {
        // (its root is RateMe: the host's commands take a path without spaces)
        RateMeController rate = make<RateMeController>("RateMe", null, typeof(Popup));
        languageText("Title", rate.gameObject, "RateMeTitle");
        button("Rate", rate.gameObject, "RateMeRate", rate.rate);
        button("Later", rate.gameObject, "RateMeLater", rate.later);
        button("Never", rate.gameObject, "RateMeNever", rate.never);
        return rate.gameObject;
    }

    // the cross-promotion icon, a child of PELSAREXGlobal: the promoted game's picture, its name and text;
    // a click (NGUI's UIButton.onClick in the game) opens the game's page
    static GameObject promotionIcon(PELSAREXGlobal promotion)
    {
        GameObject icon = make("PromoIcon", promotion.gameObject, typeof(UI2DSprite), typeof(UIButton), typeof(Animator), typeof(Button));
        icon.GetComponent<UI2DSprite>().sprite2D = Resources.Load<Sprite>("PromoIcon");
        icon.GetComponent<Button>().onClick.AddListener(promotion.calldownlinkgamemyad);
        make("Name", icon, typeof(UILabel));
        make("Text", icon, typeof(UILabel));
        return icon;
    }

    // the settings panel's button that plays the gameplay guide again
    static void guideButton(GameObject settings)
    {
        GuideButton guide = button("Guide", settings, "SettingsGuide", null).AddComponent<GuideButton>();
        guide.GetComponent<Button>().onClick.AddListener(guide.startGuide);
    }

    // what the match scene holds for the guide and the video reward: the player's video pickup runs a
    // rewarded video; the guide's steps (each shown alone among its siblings): aim at the enemy, shoot the
    // bomb, use a super arrow (its touch is on the item panel's super arrow), then the congratulation
    static void matchExtras(GameObject canvas, PlayingSceneController match, ItemPanelButton panelButton)
    {
        match.playerPrefab.GetComponentInChildren<StickmanUpdater>(true).forceUseVideoReward = false;
        GamePlayGuideController guide = make<GamePlayGuideController>("Guide", canvas);
        guide.itemPanelButton = panelButton;
        guide.aimGuide = make<AimingGuideController>("Aim", guide.gameObject);
        guide.aimGuide.aimingGuideView = make<Popup>("View", guide.aimGuide.gameObject, typeof(AimingGuideViewController));
        languageText("Text", guide.aimGuide.aimingGuideView.gameObject, "GuideAim");
        guide.boomGuide = make<BoomGuideController>("Bomb", guide.gameObject);
        guide.boomGuide.boomPrefab = itemPickup("Boom").GetComponent<BoomController>();
        guide.boomGuide.boomGuideView = make("View", guide.boomGuide.gameObject, typeof(BoomGuideViewController)).transform;
        languageText("Text", guide.boomGuide.boomGuideView.gameObject, "GuideBomb");
        guide.superDamageGuide = make<SuperDamageGuideController>("SuperDamage", guide.gameObject);
        GameObject view = make("View", guide.superDamageGuide.gameObject, typeof(SuperDamageGuideViewController));
        guide.superDamageGuide.superDamageGuideView = view.transform;
        languageText("Text", view, "GuideSuperDamage");
        GameObject superArrow = panelButton.panel.transform.Find("superarrow").gameObject;
        RectTransformTouch touch = guide.superDamageGuide.closeTouch = rectSize(make<RectTransformTouch>("GuideTouch", superArrow), 80, 80);
        touch.onClicked.AddListener(() => view.SetActive(false));
        foreach (Transform step in guide.transform) step.gameObject.SetActive(false);
        guide.congratulationView = languageText("GuideCongratulation", canvas, "GuideCongratulation").transform;
        guide.congratulationView.gameObject.SetActive(false);
    }
}
