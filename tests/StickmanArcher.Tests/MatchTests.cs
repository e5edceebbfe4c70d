/*
 * Plays single-player matches through the game's UI commands and checks the results. It covers the
 * settings pause and the hand switch that reloads into the right-hand scene, damage and head
 * shots, score and coins. It also checks enemy health scaling with the score and the health
 * clamps. Item use goes from stock, then coins, then refusal, and save me revives either by coins
 * or by video. The game-over menu and its best score close out the match.
 */
using UnityEngine;
using Xunit;

// The single-player match (PlayingScene, PlayingSceneRight): the player's shot, hits, items, save me and the game-over menu.
public class MatchTests : GameTest
{
    /// <summary>
    /// The player's own archer, which the enemy's arrows hit.
    /// </summary>
    const string Player = "Canvas/Player(Clone)/Archer/StickmanArcher(Clone)";

    [Fact]
    public void MatchRunsFromThePlayersShotToTheGameOverMenu()
    {
        play();
        // Opening settings pauses the match; choosing the left hand reloads it as the right-hand
        // scene.
        run("click Canvas/SettingsButton");   // the settings pause the match; the other hand reloads it on the right
        Assert.Equal(0, Time.timeScale);
        run("click Canvas/Settings/Hand/HandLeft");
        Assert.Contains("scene: PlayingSceneRight", run("click Canvas/Settings/Close"));
        Assert.Equal(1, Time.timeScale);
        // Wait for the reloaded match to be ready before shooting.
        run("wait 1");
        shoot(Enemy + "/Stickman/Body");
        // A body shot and then a head shot kill the enemy, and the killing head shot shows the
        // tip.
        shoot(Enemy + "/Stickman/Head");
        Assert.NotNull(GameObject.Find(Enemy + "/HeadshotTip(Clone)"));
        run("wait 2.5");
        Assert.Equal("1", text("Canvas/ScoreBar/Value"));
        // The kill pays 15 coins on top of 500.
        Assert.Equal(515, GamePref.getCoin());
        // Alive now: the player and the next enemy.
        Assert.Equal(2, System.Array.FindAll(Object.FindObjectsOfType<StickmanArcherCharacter>(), c => c.archer.alive).Length);   // the next enemy

        run("hit " + Player + "/Stickman/Head");   // the enemy's arrows
        // Two enemy head shots kill the player.
        run("hit " + Player + "/Stickman/Head");
        Assert.False(match.playerAlive);
        run("wait 2");
        Assert.True(match.saveMeMenu.gameObject.activeSelf);
        // The save me countdown has about nine seconds left after the 2-second wait.
        Assert.Equal("00:09", text("Canvas/SaveMe/Panel/Time/Value"));
        // Letting the countdown run out closes save me and shows game over.
        run("wait 10.5");
        Assert.False(match.saveMeMenu.gameObject.activeSelf);
        Assert.Equal("1", text("Canvas/GameOver/Param/Score/Value"));
        Assert.Equal("1", text("Canvas/GameOver/Param/Best/Value"));
        Assert.Equal("15", text("Canvas/GameOver/Param/Coin"));
        Assert.Equal(1, GamePref.getScore());
        Assert.Equal(515, GamePref.getCoin());   // the time ran out: save me took no coins
        Assert.Contains("log: Share score: 1", run("click Canvas/GameOver/Share"));
    }

    [Fact]
    public void AnArrowDamagesByItsPowerAndThreeTimesOnTheHead()
    {
        play();
        StickmanArcherCharacter enemy = find<StickmanArcherCharacter>(Enemy);
        shoot(Enemy + "/Stickman/Head");
        // A head shot does three times the 30 power, leaving 10 of 100.
        Assert.Equal(100 - 3 * 30, enemy.health.currentHealth);
        Assert.Null(GameObject.Find(Enemy + "/HeadshotTip(Clone)"));   // the tip only for a head shot that kills
        // A body shot of 30 kills from 10. The kill was not a head shot, so it pays 10.
        shoot(Enemy + "/Stickman/Body");
        Assert.False(enemy.archer.alive);
        Assert.False(enemy.headshot);
        Assert.Equal(10, Object.FindObjectOfType<CoinTakeController>().cost);
    }

    // from score 50 an enemy spawned has half as much health again, and starts with all of it
    [Fact]
    public void FromScoreFiftyTheNextEnemyStartsWithItsFullSuperHealth()
    {
        play();
        // Score 50 is reached before the current enemy dies, so the next one is spawned with the
        // higher health.
        match.addScore(50);
        find<StickmanArcherCharacter>(Enemy).health.addHealth(-100);
        run("wait 2.5");
        HealthController health = System.Array.Find(Object.FindObjectsOfType<StickmanArcherCharacter>(), c => c.archer.alive && c != match.player).health;
        // 100 health raised by half is 150, at full health.
        Assert.Equal(new[] { 150f, 150f }, new[] { health.maximumHealth, health.currentHealth });
    }

    [Fact]
    public void HealthStaysBetweenZeroAndItsMaximumAndDiesOnce()
    {
        play();
        HealthController health = match.player.health;
        int died = 0;
        health.onDie.AddListener(() => died++);
        health.addHealth(50);
        // Adding to full health stays at the maximum of 100.
        Assert.Equal(100, health.currentHealth);
        health.addHealth(-30);
        Assert.Equal(70, health.currentHealth);
        health.addHealth(-1000);
        health.addHealth(-10);
        health.addHealth(50);
        // Health stays at 0 after it drops below zero, and healing a dead player does nothing.
        Assert.Equal(0, health.currentHealth);
        // onDie fires once, however often health is lowered past zero.
        Assert.Equal(1, died);
        Assert.False(match.player.archer.alive);
    }

    [Fact]
    public void AnItemIsUsedFromItsCountThenForCoinsThenRefused()
    {
        play("PlayingSceneRight");
        run("click Canvas/ItemPanel/shield");
        // The single shield in stock is used first, with no coins taken.
        Assert.Equal(0, ItemPref.getShieldItem());
        Assert.Equal(500, GamePref.getCoin());
        Assert.NotNull(match.player.GetComponentInChildren<ShieldController>());
        // Wait until the shield expires, so the next click is a new use.
        run("wait 5.1");
        run("click Canvas/ItemPanel/shield");
        // With none in stock the shield costs 50 coins: 500 - 50 = 450.
        Assert.Equal(450, GamePref.getCoin());
        Assert.NotNull(match.player.GetComponentInChildren<ShieldController>());
        run("wait 5.1");
        GamePref.addCoin(-440);
        run("click Canvas/ItemPanel/shield");
        // 10 coins are below the price, so the shield is refused and the coin counter shakes.
        Assert.Equal(10, GamePref.getCoin());
        Assert.Null(match.player.GetComponentInChildren<ShieldController>());
        Assert.NotNull(find<CoinController>("Canvas/Coin").GetComponent<iTween>());   // the coins shake
    }

    [Fact]
    public void SaveMeRevivesForItsCoinsOnceThenTheGameIsOver()
    {
        play();
        match.player.health.addHealth(-100);
        run("wait 2");
        run("click Canvas/SaveMe/Panel/CoinButton");
        // Save me by coins takes the whole balance of 500 here.
        Assert.Equal(0, GamePref.getCoin());
        Assert.True(match.playerAlive);
        Assert.True(match.player.archer.alive);
        // The revived player gets a shield.
        Assert.NotNull(match.player.GetComponentInChildren<ShieldController>());
        match.player.health.addHealth(-100);
        run("wait 2");
        // The second death skips save me and goes straight to game over.
        Assert.False(match.saveMeMenu.gameObject.activeSelf);
        Assert.True(match.gameOverMenu.gameObject.activeSelf);
    }

    [Fact]
    public void SaveMeRevivesByARewardedVideoWithoutTakingCoins()
    {
        play();
        match.player.health.addHealth(-100);
        run("wait 2");
        Assert.Contains("ad: rewarded video watched", run("click Canvas/SaveMe/Panel/VideoButton"));
        Assert.True(match.player.archer.alive);
        run("wait 1.5");
        Assert.False(match.saveMeMenu.gameObject.activeSelf);
        // A video revive takes no coins, and save me closes on its own.
        Assert.Equal(500, GamePref.getCoin());
    }

    [Fact]
    public void TheBestScoreOnlyRises()
    {
        play();
        // A stored best of 3, then a fresh match that ends with score 0.
        GamePref.updateScore(3);
        match.resetGame();
        run("wait 1");
        match.player.health.addHealth(-100);
        run("wait 2");
        run("click Canvas/SaveMe/Panel/Close");
        Assert.Equal("0", text("Canvas/GameOver/Param/Score/Value"));
        Assert.Equal("3", text("Canvas/GameOver/Param/Best/Value"));
        // No new best, so no firework.
        Assert.False(match.gameOverMenu.transform.Find("Firework").gameObject.activeSelf);
        // A lower score leaves the best at 3.
        GamePref.updateScore(2);
        Assert.Equal(3, GamePref.getScore());
    }
}
