/*
 * Drives the features around the match through the game's own UI commands. It covers the
 * three-step gameplay guide and the flags that record each step, and the video pickup whose reward
 * is paid only on collect. It also covers rate me's counting of game overs and its Later and Never
 * answers, the cross-promotion object that lives across scenes, and the promotion data that fills
 * the ad ids. Most tests start from play(), which marks the guide as seen.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The gameplay guide, the video reward, rate me and the cross-promotion.
public class ExtrasTests : GameTest
{
    static bool shown(string path) => GameObject.Find(path) != null;
    /// <summary>
    /// Total of the four item stocks, so a reward can be checked without knowing which items it
    /// gave.
    /// </summary>
    static int items() => ItemPref.getHealthItem() + ItemPref.getShieldItem() + ItemPref.getFreezeItem() + ItemPref.getSuperDamageItem();
    static int rateMeShown() => Object.FindObjectsOfType<RateMeController>().Length;

    // the player dies and closes save me: the game is over
    static void gameOver() { match.player.health.addHealth(-100); run("wait 2"); run("click Canvas/SaveMe/Panel/Close"); }
    /// <summary>
    /// Closing the game-over menu's Replay and letting the new match begin.
    /// </summary>
    static void replay() { run("click Canvas/GameOver/Replay"); run("wait 1"); }

    [Fact]
    public void AFirstMatchGuidesAimingTheBombAndTheSuperArrow()
    {
        // Starts the match directly, without guideSeen, so with the empty prefs every guide step
        // is still to do.
        start("PlayingScene");
        run("wait 1");
        Assert.True(shown("Canvas/Guide/Aim/View"));
        shoot(Enemy + "/Stickman/Body");
        run("wait 1");
        Assert.True(GuidePref.GuideAimingAction.getValue());
        Assert.True(shown("Canvas/Guide/Bomb/View"));
        // The bomb the guide spawns is shot like an enemy.
        shoot("Canvas/Boom(Clone)");
        run("wait 1.5");
        Assert.True(GuidePref.GuideBoomAction.getValue());
        Assert.True(shown("Canvas/Guide/SuperDamage/View"));
        run("click Canvas/ItemPanel/superarrow");
        run(Shot);
        // The super arrow shot completes the last step and ends the guide.
        Assert.Contains("log: Done guide", run("wait 1"));
        Assert.True(GuidePref.GuideAimingItem.getValue());
        Assert.Equal("Well done!", text("Canvas/GuideCongratulation"));
        Assert.False(shown("Canvas/Guide"));
    }

    [Fact]
    public void TheGuideSkipsTheStepsDoneAndTheGuideButtonPlaysThemAgain()
    {
        // Reset first, so the aiming flag is set before the match reads it; the guide then opens
        // at the bomb step.
        UnityEngine.StandIn.Host.Reset();
        GuidePref.GuideAimingAction.setValue(true);
        start("PlayingScene");
        run("wait 1");
        Assert.False(shown("Canvas/Guide/Aim"));
        Assert.True(shown("Canvas/Guide/Bomb/View"));

        play();
        // play() marks every step seen, so no guide runs.
        Assert.False(shown("Canvas/Guide"));
        Assert.False(GamePlayGuideController.inGuide);

        start();
        run("click Canvas/SettingsButton");
        run("click Canvas/Settings/Guide");
        run("wait 1");
        // The settings' guide button clears the aiming flag and plays the guide from its first
        // step again.
        Assert.False(GuidePref.GuideAimingAction.getValue());
        Assert.True(shown("Canvas/Guide/Aim/View"));
    }

    [Fact]
    public void TheVideoPickupPlaysAVideoThenItsRewardIsCollected()
    {
        play();
        int coins = GamePref.getCoin(), before = items();
        // Spawns the video pickup, which is then shot.
        match.videoRewardSpawner.genNewItem();   // as the match does at its reward score
        run(Shot);
        Assert.Contains("ad: rewarded video watched", run("hit Canvas/VideoSpawner/ItemVideo(Clone)"));
        Assert.False(shown("Canvas/VideoSpawner/ItemVideo(Clone)"));
        int item1 = int.Parse(text("Canvas/VideoReward(Clone)/Item1/Number")), item2 = int.Parse(text("Canvas/VideoReward(Clone)/Item2/Number"));
        int coin = int.Parse(text("Canvas/VideoReward(Clone)/Coin/Value"));
        // Watching the video alone adds nothing; the shown items and coins are paid only on
        // Collect.
        Assert.Equal(before, items());
        run("click Canvas/VideoReward(Clone)/Collect");
        Assert.False(shown("Canvas/VideoReward(Clone)"));
        Assert.Equal(before + item1 + item2, items());
        Assert.Equal(coins + coin, GamePref.getCoin());

        // Time is frozen while the video plays, and after a short wait it runs again and the
        // reward popup opens.
        VideoRewardController.potentialVideoReward();   // time stands still while the video plays
        Assert.Equal(0, Time.timeScale);
        run("wait 0.1");
        Assert.Equal(1, Time.timeScale);
        Assert.True(shown("Canvas/VideoReward(Clone)"));
    }

    [Fact]
    public void RateMeAsksAtTheFifthGameOverAndRatingPaysOnceAndEndsIt()
    {
        play();
        // Four game overs show nothing.
        for (int i = 0; i < 4; i++) { gameOver(); replay(); }
        Assert.Equal(0, rateMeShown());
        // The fifth game over shows it.
        gameOver();
        Assert.Equal("Enjoying Stickman Archer? Rate it for 500 coins!", text("Canvas/RateMe(Clone)/Title"));
        int coins = GamePref.getCoin();
        Assert.Contains("open: market://details?id=com.alrivex.stickmanarcher", run("click Canvas/RateMe(Clone)/Rate"));
        // Rating opens the store page and pays 500 coins.
        Assert.Equal(coins + 500, GamePref.getCoin());
        for (int i = 0; i < 5; i++) { replay(); gameOver(); }
        Assert.Equal(0, rateMeShown());
        // After rating, five more game overs ask nothing and pay nothing.
        Assert.Equal(coins + 500, GamePref.getCoin());
    }

    [Fact]
    public void RateMeLaterAsksAgainAfterFourMoreAndNeverStopsAsking()
    {
        play();
        for (int round = 0; round < 2; round++)
        {
            // Each call counts, and only the fifth shows the popup.
            for (int i = 0; i < 4; i++) RateMeController.showRateMe();
            Assert.Equal(0, rateMeShown());
            RateMeController.showRateMe();
            Assert.Equal(1, rateMeShown());
            // Later restarts the count, so the next fifth call asks again; Never ends the asking.
            run("click Canvas/RateMe(Clone)/" + (round == 0 ? "Later" : "Never"));
            Assert.Equal(0, rateMeShown());
        }
        for (int i = 0; i < 10; i++) RateMeController.showRateMe();
        Assert.Equal(0, rateMeShown());
        // Neither Later nor Never pays: the coins stay at the start balance of 500.
        Assert.Equal(500, GamePref.getCoin());
    }

    [Fact]
    public void ThePromotedGameShowsRotatesHidesInAMatchAndOpensOnAClick()
    {
        guideSeen();
        // a script that reads the accessor before the promotion's Start (Unity orders no Starts): it stays
        UnityEngine.StandIn.Host.Build(() => new GameObject("PELSAREXGlobal").AddComponent<PELSAREXGlobal>());
        Assert.NotNull(PELSAREXGlobal.Instance);
        run("wait 0.1");
        Assert.True(shown("PELSAREXGlobal"));
        start();
        run("wait 1");
        Assert.Equal("Bow Duel", find<UILabel>("PELSAREXGlobal/PromoIcon/Name").text);
        run("click Canvas/SinglePlayer");
        // In a match the promoted game changes after the wait, and after the return home it
        // changes back.
        run("wait 12");
        Assert.Equal("Stickman Sniper", find<UILabel>("PELSAREXGlobal/PromoIcon/Name").text);
        gameOver();
        run("click Canvas/GameOver/Home");
        run("wait 12");
        Assert.Equal("Bow Duel", find<UILabel>("PELSAREXGlobal/PromoIcon/Name").text);
        // A click opens the promoted game's page and logs an analytics event.
        string clicked = run("click PELSAREXGlobal/PromoIcon");
        Assert.Contains("open: market://details?id=com.pelsarex.bowduel", clicked);
        Assert.Contains("analytics: click down game Bow Duel", clicked);
        run("wait 2");
        Assert.Equal("One shot, one stickman", find<UILabel>("PELSAREXGlobal/PromoIcon/Text").text);
    }

    [Fact]
    public void ThePromotionJsonFillsTheAdIds()
    {
        // Clearing these values means those checked below must come from the promotion data loaded
        // at start.
        GlobalVariable.customtimer = 0;
        GlobalVariable.admobbanner = GlobalVariable.unityadsreward = null;
        start();
        run("wait 0.1");
        Assert.Equal(30, GlobalVariable.customtimer);
        string[] ids = { GlobalVariable.admobbanner, GlobalVariable.quizadinter, GlobalVariable.admobintermediation, GlobalVariable.admobrewardedmediation };
        Assert.Equal(new[] { 1, 2, 3, 4 }.Select(i => "ca-app-pub-0000000000000000/100000000" + i), ids);
        Assert.True(GlobalVariable.admobmediation);
        Assert.Equal("rewardedVideo", GlobalVariable.unityadsreward);
    }
}
