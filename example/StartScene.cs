// Stands in for Unity's scene file StartScene.unity (the start menu, its settings panel and first-start
// guide) and for the objects that live across scenes (PELSAREXGlobal, PurchaseInappHandler): the
// objects, field values and button wiring that the start menu's scripts look up or call.
using UnityEngine;
using UnityEngine.UI;

public static partial class Game
{
    static void registerStartScene()
    {
        scenes["StartScene"] = buildStartScene;
    }

    // the objects that live across scenes (each keeps itself with DontDestroyOnLoad and a second copy
    // destroys itself); PELSAREXGlobal is made first so that its Start runs before the others'
    static void globals()
    {
        PELSAREXGlobal promotion = make<PELSAREXGlobal>("PELSAREXGlobal", null);
        promotion.url_ads = "promo.json";
        promotion.iconlogoqagame = promotionIcon(promotion);
        make<PurchaseInappHandler>("PurchaseInappHandler", null);
    }

    static void buildStartScene()
    {
        globals();
        make<Camera>("Main Camera", null);
        make("SalePopupChecker", null, typeof(SalePopupChecker));
        GameObject canvas = make("Canvas", null, typeof(Canvas), typeof(StartSceneController));
        StartSceneController start = canvas.GetComponent<StartSceneController>();

        // the menu: play (with the best score), two players, online, shop, rate, more games
        GameObject play = button("SinglePlayer", canvas, "SSPlay", start.playButton);
        play.transform.position = new Vector3(0, -100);
        label("Score", play);
        button("TwoPlayers", canvas, "SSTwoPlayers", start.twoPlayerButton);
        button("Online", canvas, "SSOnline", start.onlinePlayButton);
        button("Shop", canvas, "SSShop", start.shopCoinButton);
        button("Rate", canvas, "SSRate", start.rateButton);
        button("MoreGames", canvas, "SSMoreGames", start.moreGameButton);
        GameObject coin = button("Coin", canvas, null, null, typeof(CoinController));
        label("Text", coin);
        coin.GetComponent<Button>().onClick.AddListener(coin.GetComponent<CoinController>().showShopCoin);
        button("Sound", canvas, null, null, typeof(SoundButtonController));
        HandControlButton hand = make<HandControlButton>("Hand", canvas);
        button("RightHand", hand.gameObject, "SettingsRightHand", () => hand.setLeftHand(true));
        button("LeftHand", hand.gameObject, "SettingsLeftHand", () => hand.setLeftHand(false));
        GameObject achievement = button("Achievement", canvas, "SSAchievements", null, typeof(AchievementButtonController));
        achievement.GetComponent<Button>().onClick.AddListener(achievement.GetComponent<AchievementButtonController>().showAchievement);
        make<Image>("HighLight", achievement);
        GameObject sale = button("TodaySale", canvas, "SSTodaySale", null, typeof(TodaySaleButtonController));
        sale.GetComponent<Button>().onClick.AddListener(sale.GetComponent<TodaySaleButtonController>().buttonClicked);
        GameObject freeCoin = make("FreeCoin", canvas, typeof(TimeToDayEndController));
        label("Time", freeCoin);
        languageText("Text", freeCoin, "SSFreeCoins");

        GameObject settings = settingsPanel(canvas, false);
        GameObject clear = button("ClearData", settings, "SettingsClearData", null, typeof(ClearPlayerPref));
        clear.GetComponent<Button>().onClick.AddListener(clear.GetComponent<ClearPlayerPref>().clearPlayerPref);
        guideButton(settings);

        // the first-start guide: tap play; its touch area lies over the play button
        StartMenuGuideController guide = make<StartMenuGuideController>("Guide", canvas);
        PlayButtonGuideController playGuide = make<PlayButtonGuideController>("PlayButtonGuide", guide.gameObject);
        playGuide.gameObject.SetActive(false);
        guide.playButtonGuide = playGuide;
        RectTransformTouch touch = playGuide.playTouchGuideButton = make<RectTransformTouch>("PlayTouch", playGuide.gameObject);
        touch.transform.position = play.transform.position;
        playGuide.playTouchGuideView = make("View", playGuide.gameObject).transform;
        languageText("Text", playGuide.playTouchGuideView.gameObject, "GuideTapToPlay");
    }

    // the settings panel and its button: it pauses the game while open; sound, hand (with resetScene, a hand
    // changed in a match reloads the match on that side when the panel closes) and close
    static GameObject settingsPanel(GameObject canvas, bool resetScene)
    {
        GameObject settings = make("Settings", canvas, typeof(PauseMenuController));
        settings.SetActive(false);
        button("SettingsButton", canvas, "SSSettings", () => settings.SetActive(true));
        button("Close", settings, null, () => settings.SetActive(false));
        GameObject music = make("Sound", settings, typeof(SettingMusicButton));
        languageText("Text", music, "SettingsSound");
        button("ON", music, null, null);
        button("OFF", music, null, null);
        GameObject control = make("Hand", settings, typeof(SettingControlButton));
        control.GetComponent<SettingControlButton>().resetScene = resetScene;
        button("HandLeft", control, "SettingsLeftHand", null);
        button("HandRight", control, "SettingsRightHand", null);
        return settings;
    }
}
