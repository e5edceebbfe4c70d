// Stands in for Unity's scene files PlayingScene.unity and PlayingSceneRight.unity (the single-player match; the
// right-hand one has the aiming console on the right): the objects, field values and wiring that the match's
// scripts look up or call (the player and the enemies' spawner are in Prefabs.cs, shared with other matches).
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static partial class Game
{
    static void registerPlayingScene()
    {
        scenes["PlayingScene"] = () => buildPlayingScene(-400);
        scenes["PlayingSceneRight"] = () => buildPlayingScene(400);
    }

    // the screen is 1280 x 720 around (0, 0): the player on the left, the enemies on the right
    static void buildPlayingScene(float consoleX)
    {
        globals();
        make<Camera>("Main Camera", null);
        GameObject canvas = rectSize(make<Canvas>("Canvas", null), 1280, 720).gameObject;
        PlayingSceneController match = make<PlayingSceneController>("PlayingSceneController", null);
        label("Value", rectAt(make("ScoreBar", canvas, typeof(ScoreBarController)), 0, 320), "0");
        label("Value", rectAt(make("Coin", canvas, typeof(Image), typeof(CoinController)), 560, 320));

        match.playerPrefab = matchPlayer(canvas, "Player", -450, consoleX);
        AutomaticSpawnController spawner = enemySpawner(canvas, 420, -120);
        spawner.onAStickmanDie.AddListener(() => match.addScore(1));
        match.barrierPanel = rectAt(make("Barrier", canvas, typeof(Animator), typeof(Image)), 0, -150).transform;
        match.barrierPanel.gameObject.SetActive(false);

        // the spawners of pickups and bombs (over the enemies) and of the video reward
        ItemSpawnController items = rectSize(rectAt(make<ItemSpawnController>("ItemSpawner", canvas), 420, 50), 300, 100);
        items.delayFirst = 15;
        items.delayRangeMin = 20;
        items.delayRangeMax = 30;
        items.items = new[] { itemPickup("ItemShield"), itemPickup("ItemHealth"), itemPickup("ItemFreeze"), itemPickup("ItemSuperArrow"), itemPickup("Boom") };
        match.videoRewardSpawner = rectSize(rectAt(make<ItemSpawnController>("VideoSpawner", canvas), 0, 150), 200, 100);
        match.videoRewardSpawner.delayFirst = -1;
        match.videoRewardSpawner.items = new[] { itemPickup("ItemVideo") };

        // the item panel: each item used from its count, else bought for its price
        ItemPanelController panel = rectAt(make<ItemPanelController>("ItemPanel", canvas, typeof(Animator)), -560, 100);
        (string name, string type, UnityAction use)[] panelItems = { ("shield", "shield", panel.touchedShield),
            ("health", "health", panel.touchedHealth), ("freeze", "freeze", panel.touchedFreeze), ("superarrow", "superdamage", panel.touchedSA) };
        foreach (var item in panelItems)
        {
            GameObject b = button(item.name, panel.gameObject, null, item.use, typeof(ItemNumberCountController));
            b.GetComponent<ItemNumberCountController>().type = item.type;
            label("PriceLayout", b, "50");
            label("Number", b);
        }
        ItemPanelButton panelButton = button("ItemPanelButton", canvas, null, null, typeof(ItemPanelButton)).GetComponent<ItemPanelButton>();
        panelButton.panel = panel;
        panelButton.GetComponent<Button>().onClick.AddListener(panelButton.switchPanel);

        // save me: 500 coins or a video revive, else the time runs out
        match.saveMeMenu = make<SaveMeMenuController>("SaveMe", canvas, typeof(Animator));
        GameObject saveMe = make("Panel", match.saveMeMenu.gameObject);
        label("Value", make("Time", saveMe));
        button("VideoButton", saveMe, null, match.saveMeMenu.buyByAds);
        button("CoinButton", saveMe, null, match.saveMeMenu.buyByCoin);
        button("Close", saveMe, null, match.saveMeMenu.closeMenu);
        match.saveMeMenu.gameObject.SetActive(false);

        // game over: score, best and the coins of this match; home, play again or share the score
        match.gameOverMenu = make<GameOverMenuController>("GameOver", canvas);
        GameObject param = make("Param", match.gameOverMenu.gameObject);
        label("Value", make("Score", param));
        label("Value", make("Best", param));
        label("Coin", param);
        make("Firework", match.gameOverMenu.gameObject).SetActive(false);
        button("Home", match.gameOverMenu.gameObject, null, match.toStartMenu);
        button("Replay", match.gameOverMenu.gameObject, null, match.resetGame);
        button("Share", match.gameOverMenu.gameObject, null, match.shareButton);
        match.gameOverMenu.gameObject.SetActive(false);
        settingsPanel(canvas, true);
        matchExtras(canvas, match, panelButton);
    }
}
