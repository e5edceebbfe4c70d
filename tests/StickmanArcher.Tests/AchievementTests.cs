/*
 * Exercises the daily achievements end to end. Progress comes in through the shared list's add
 * methods. The start menu's highlight appears when something is claimable. The popup shows one row
 * per achievement with its count and bar, and a claim pays coins and moves the row to its next
 * target. Counts and claims are kept per day, and the day's weapon achievement draws its weapon
 * from the owned ones. Every test first calls start(), because the list instance and the scene
 * come from the game's own start.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The daily achievements, their popup and the start menu's achievement button.
public class AchievementTests : GameTest
{
    static ArchievementList list => ArchievementList.instance;
    /// <summary>
    /// Same day format the stored dates use; writing it into an achievement's time or check makes
    /// the game treat that date as an earlier day.
    /// </summary>
    static string yesterday => DateTime.Now.AddDays(-1).ToString("dd/MM/yyyy");

    /// <summary>
    /// First throws if no achievement has that scriptName, so a renamed achievement fails the test
    /// here.
    /// </summary>
    static ArchievementList.ArchievementInfo info(string scriptName) => list.list.First(a => a.scriptName == scriptName);
    /// <summary>
    /// Returns every row in the scene; the tests index it as the popup's row order, which the
    /// description check confirms.
    /// </summary>
    static AchievementItemController[] shownItems() => UnityEngine.Object.FindObjectsOfType<AchievementItemController>();
    static string text(AchievementItemController item, string path) => item.transform.Find(path).GetComponent<Text>().text;
    /// <summary>
    /// GameObject.Find returns active objects only, so this is true exactly while the highlight is
    /// shown.
    /// </summary>
    static bool highlighted() => GameObject.Find("Canvas/Achievement/HighLight") != null;

    [Fact]
    public void KillsAndAnItemUsedShowInThePopupAndAClaimPaysAndClearsTheHighlight()
    {
        start();
        Assert.False(highlighted());
        for (int i = 0; i < 50; i++) list.addKillEnemyArchievement(1); // as StickmanArcherController counts a kill
        list.addUseItemArchievement(1); // as ItemPanelController counts an item used
        // Restart so the start menu reads the counts again: kills are now 50 of 50 and unclaimed.
        start();
        Assert.True(highlighted());

        run("click Canvas/Achievement");
        AchievementItemController[] items = shownItems();
        Assert.Equal(7, items.Length);
        Assert.Equal(new[] { "Kill 50 enemies", "Make 30 headshots", "Beat your best score 2 times", "Use 10 items",
            "Play 5 two-player matches", "Kill 30 enemies with the " + WeaponPref.propertyList[list.AchievementWeaponKillEnemy()].name,
            "Buy coins in the shop" }, items.Select(i => text(i, "Description")));
        // The current count is coloured, then the target: 50 kills of 50.
        Assert.Equal("<color=\"#00ffff\">50</color>/50", text(items[0], "Count/Text"));
        Assert.Equal("<color=\"#00ffff\">1</color>/10", text(items[3], "Count/Text"));
        // One item of ten: 1 / 10 = 0.1, compared to three decimals.
        Assert.Equal(0.1f, items[3].transform.Find("Count/Process/Top").GetComponent<Image>().fillAmount, 3);
        // Only the kill row reached its target, so only its Claim button is active; the item row
        // at 1/10 has none.
        Assert.Equal(new[] { true, false, false, false, false, false, false }, items.Select(i => i.transform.Find("Claim").gameObject.activeSelf));

        // Find takes the only active Claim, the kill row's. The start balance is 500, and this
        // achievement pays 100, so 600.
        run("click Canvas/Achievement(Clone)/List/Item(Clone)/Claim");
        Assert.Equal(600, GamePref.getCoin());
        Assert.False(highlighted());
        items = shownItems();
        // The claimed row moves on to its next target, 150, and keeps the 50 already counted.
        Assert.Equal("Kill 150 enemies", text(items[0], "Description"));
        Assert.Equal("<color=\"#00ffff\">50</color>/150", text(items[0], "Count/Text"));
        Assert.Null(GameObject.Find("Canvas/Achievement(Clone)/List/Item(Clone)/Claim"));
        // The coin label shows the new total only after time passes.
        run("wait 1");
        Assert.Equal("600", find<Text>("Canvas/Coin/Text").text);

        run("click Canvas/Achievement(Clone)/Close");
        Assert.Null(GameObject.Find("Canvas/Achievement(Clone)"));
        // Reopening builds the popup again, and it keeps the advanced target.
        run("click Canvas/Achievement");
        Assert.Equal("Kill 150 enemies", text(shownItems()[0], "Description"));
    }

    [Fact]
    public void EachCallCountsItsOwnTypeAndReportsAReachedTargetOnce()
    {
        start();
        // True only on the call that reaches the target: 30 headshots of 30. The next call leaves
        // the count at 31 but reports false.
        Assert.True(list.addHeadshotArchievement(30));
        Assert.False(list.addHeadshotArchievement(1));
        // One high score of two is not reached.
        Assert.False(list.addHighScoreArchievement(1));
        Assert.True(list.addPlayTwoPlayerModeArchievement(5));
        Assert.True(list.addWeaponKillEnemyAchievement(30));
        foreach (var a in list.list)
        {
            // Each type counts only its own calls; the types never called stay at 0.
            int expected = a.type == (int)ArchievementType.Headshot ? 31 : a.type == (int)ArchievementType.HighScore ? 1
                : a.type == (int)ArchievementType.PlayTwoPlayerMode ? 5 : a.type == (int)ArchievementType.UseWeaponKillEnemy ? 30 : 0;
            Assert.Equal(expected, a.achievement.value.getValue());
        }

        info("HeadshotArchievement30").achievement.setPicked();
        info("PlayTwoPlayerModeArchievement5").achievement.setPicked();
        info("UseWeaponKillEnemyArchievement30").achievement.setPicked();
        // With the three reached ones claimed, nothing is claimable and the highlight is gone.
        Assert.False(list.hasUnClaimedAchievement());
        Assert.False(highlighted());
        Assert.True(list.addBuyCoinsAchievement(1)); // as ShopCoinController counts a paid coin pack
        // The highlight appears right after the count, without a restart.
        Assert.True(highlighted());
    }

    [Fact]
    public void AReachedAchievementPaysItsCoinsOnceADay()
    {
        start();
        ArchievementInterface kills = info("KillEnemyArchievement50").achievement;
        list.addKillEnemyArchievement(50);
        kills.setPicked();
        // A second claim on the same day pays nothing: 500 + 100 = 600, not 700.
        kills.setPicked();
        Assert.Equal(600, GamePref.getCoin());
        Assert.True(kills.isPickedRewardToday());

        // Moving the claim date back a day makes the reached achievement claimable again, for
        // another 100.
        kills.time.setValue(yesterday);
        Assert.True(list.hasUnClaimedAchievement());
        kills.setPicked();
        Assert.Equal(700, GamePref.getCoin());
    }

    [Fact]
    public void ANewDayRestartsTheCounts()
    {
        start();
        list.addKillEnemyArchievement(60);
        list.addUseItemArchievement(3);
        // Dating every count's check back a day makes the next list built treat them as stale.
        foreach (var a in list.list) a.achievement.check.setValue(yesterday);
        ArchievementList nextRun = new ArchievementList(); // the game makes its list once a run
        // A new list read on a later day starts every count from 0.
        Assert.All(nextRun.list, a => Assert.Equal(0, a.achievement.value.getValue()));

        list.addKillEnemyArchievement(5);
        // Counts persist within a day, so a list built now reads back the 5 just added; row 0 is
        // the kill achievement.
        Assert.Equal(5, new ArchievementList().list[0].achievement.value.getValue()); // the same day: kept
    }

    [Fact]
    public void TheDaysWeaponIsAnOwnedOneOrTheCheapestNotOwned()
    {
        start();
        WeaponPref.propertyList[1].buy(true); // the axe
        var weapon = (UseWeaponKillEnemyArchievement)info("UseWeaponKillEnemyArchievement30").achievement;
        // Each reset draws the day's weapon at random; 30 draws collect the possible choices.
        var chosen = Enumerable.Range(0, 30).Select(i => { weapon.resetArchievement(); return list.AchievementWeaponKillEnemy(); }).Distinct().OrderBy(i => i);
        // Owned weapons 0 and 1, plus 3, the cheapest one not owned.
        Assert.Equal(new[] { 0, 1, 3 }, chosen); // archer, axe, or the tennis racket (2000 coins)
        Assert.Equal("Kill 30 enemies with the " + WeaponPref.propertyList[list.AchievementWeaponKillEnemy()].name, weapon.description());

        foreach (var p in WeaponPref.propertyList) p.buy(true);
        // With all ten weapons owned, any of them can be drawn.
        chosen = Enumerable.Range(0, 60).Select(i => { weapon.resetArchievement(); return list.AchievementWeaponKillEnemy(); }).Distinct().OrderBy(i => i);
        Assert.Equal(Enumerable.Range(0, 10), chosen);
    }

    [Fact]
    public void AKillInAMatchCountsForTheDaysWeaponOnlyWhenShotWithIt()
    {
        // A head shot does three times the 30 power, 90 of 100 health, so two head shots kill. The
        // wait lets the next enemy arrive.
        void kill() { shoot(Enemy + "/Stickman/Head"); shoot(Enemy + "/Stickman/Head"); run("wait 2.5"); }
        var weapon = (UseWeaponKillEnemyArchievement)info("UseWeaponKillEnemyArchievement30").achievement;
        play();
        weapon.weaponID.setValue(1); // the axe; the player holds the archer
        kill();
        // The day's weapon is not the one held, so the kill is not counted for it.
        Assert.Equal(0, weapon.value.getValue());
        weapon.weaponID.setValue(0);
        kill();
        Assert.Equal(1, weapon.value.getValue());
        // The kill and headshot counts take both kills, whatever the day's weapon.
        Assert.Equal(2, info("KillEnemyArchievement50").achievement.value.getValue());
        Assert.Equal(2, info("HeadshotArchievement30").achievement.value.getValue());
    }
}
