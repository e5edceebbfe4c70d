/*
 * Drives the online flow through the game's scripted run commands and checks the scenes, texts and
 * coin balance they produce. selectMode resets the host, sets the name and an exact coin balance,
 * then opens the mode scene. play then picks a mode and a bet and waits out the simulated server's
 * pairing and the start count. The tests rely on the fixed competitor and timings that the
 * simulated server gives: 3 s pairing, a 3 s start count and 60 s survival.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// Online play: name, mode and bet, the simulated server's pairing, the countdown and survival matches.
public class OnlineTests : GameTest
{
    // the select-mode scene of a player who has a name and these coins
    static string selectMode(int coins, string name = "Robin")
    {
        Host.Reset();
        // A null name leaves the player without one, so the scene opens on the name prompt, which
        // CountdownFromAllInToGameOver relies on.
        if (name != null) FOnUsername.setUsername(name);
        // addCoin takes a difference, so this sets the balance exactly: with 500 held and coins =
        // 1500 it adds 1000, and with coins = 0 it adds -500.
        GamePref.addCoin(coins - GamePref.getCoin());
        return start("Select Play Mode");
    }

    // the mode and the bet, then the server's pairing (3 s) and the start count (3 s)
    static string play(string mode, string bet)
    {
        run("click Canvas/SelectMode/" + mode);
        run("click Canvas/SelectBet/" + bet);
        // There are two separate waits of just over 3 s each: the first passes pairing and loads
        // the match scene, and the second passes the start count. Their outputs are joined so that
        // callers can search both.
        return run("wait 3.1") + run("wait 3.1");
    }

    [Fact]
    public void CountdownFromAllInToGameOver()
    {
        // With no name set, the name input starts empty.
        Assert.Contains("Canvas/SelectName/Input: ", selectMode(500, null));
        // OK with an empty name is refused, which shows as the mode panel never appearing.
        run("click Canvas/SelectName/OK");   // no name yet: refused
        Assert.False(GameObject.Find("Canvas/SelectMode"));
        run("type Canvas/SelectName/Input Robin");
        run("click Canvas/SelectName/OK");
        Assert.Equal("Robin", FOnUsername.getUsername());

        string shown = play("Countdown", "AllIn");
        Assert.Contains("scene: Countdown", shown);
        Assert.Contains("Canvas/StartMatch/Text: Robin <size=42>vs</size> Donaln Trump", shown);
        // All-in stakes the whole 500, leaving 0, and the match runs at normal time scale.
        Assert.Equal(0, GamePref.getCoin());
        Assert.Equal(1f, Time.timeScale);
        shoot(Enemy + "/Stickman/Body");
        // A body shot then a head shot give 2 points, and the game-over panel later counts one
        // headshot.
        shown = shoot(Enemy + "/Stickman/Head");
        Assert.Contains("Canvas/Scores/PlayerScore: 2", shown);
        // Waiting 60 s runs out the countdown; the competitor ends on 12 points, so the player
        // loses.
        shown = run("wait 60");
        Assert.Contains("Canvas/GameOver/Title: You lose", shown);
        Assert.Equal(new[] { "Robin", "2", "1", "Donaln Trump", "12" }, new[] { "PlayerName", "PlayerScore", "PlayerHeadshot",
            "CompetitorName", "CompetitorScore" }.Select(t => text("Canvas/GameOver/" + t)));
        // The BetCoin panel appears only on a win.
        Assert.False(GameObject.Find("Canvas/GameOver/BetCoin"));
        Assert.Contains("log: Share score", run("click Canvas/GameOver/Share"));
        Assert.Contains("scene: Select Play Mode", run("click Canvas/GameOver/Home"));
    }

    [Fact]
    public void SurvivalFromSingleBetToGameOver()
    {
        // 1500 coins with the single bet of 1000 leaves 500.
        selectMode(1500);
        Assert.Contains("scene: Survival", play("Survival", "Single"));
        Assert.Equal(500, GamePref.getCoin());
        shoot(Enemy + "/Stickman/Head");
        shoot(Enemy + "/Stickman/Head");
        Assert.Equal("2", text("Canvas/Scores/PlayerScore"));
        // the enemy's arrows at the player's head, until the player dies
        for (int i = 0; i < 10 && OnlineSurvivalSceneController.instance.playerAlive; i++)
        {
            run("wait 2");
            run("hit Canvas/Player(Clone)/Archer/StickmanArcher(Clone)/Stickman/Head");
        }
        Assert.Contains("Canvas/GameOver/Title: You died", run("wait 2.1"));
        Assert.Equal("2", text("Canvas/GameOver/PlayerScore"));
        // On a loss the stake stays gone: still 500.
        Assert.Equal(500, GamePref.getCoin());
        Assert.Contains("log: Share score", run("click Canvas/GameOver/Share"));
        Assert.Contains("scene: Loading", run("click Canvas/GameOver/Replay"));
    }

    [Theory]
    [InlineData(999, "Single", false, 999)]
    [InlineData(0, "AllIn", false, 0)]
    [InlineData(8000, "AllIn", true, 8000 - 6572)]
    public void SingleBetNeeds1000CoinsAllInAnyAndTheBetIsCappedByTheCompetitorsCoins(int coins, string bet, bool plays, int after)
    {
        // Traced rows: 999 coins is below the single bet's 1000 and is refused; 0 coins is refused
        // even for all-in; all-in with 8000 stakes only the competitor's 6572, leaving 1428.
        selectMode(coins);
        run("click Canvas/SelectMode/Countdown");
        // The Loading scene shows only when the bet is accepted, and Countdown follows only after
        // pairing.
        Assert.Equal(plays, run("click Canvas/SelectBet/" + bet).Contains("scene: Loading"));
        Assert.Equal(plays, run("wait 3.1").Contains("scene: Countdown"));
        Assert.Equal(after, GamePref.getCoin());
    }

    [Fact]
    public void CancelWhilePairingGoesBackAndTakesNoBet()
    {
        selectMode(800);
        run("click Canvas/SelectMode/Survival");
        run("click Canvas/SelectBet/AllIn");
        Assert.Contains("scene: Select Play Mode", run("click Canvas/Cancel"));
        // The 4 s wait outlasts pairing, yet no scene loads and the stake is never taken.
        Assert.DoesNotContain("scene:", run("wait 4"));
        Assert.Equal(800, GamePref.getCoin());
    }

    // 2000 coins, single bet (1000); at the time's end the competitor has 1 point: a kill draws (the bet comes
    // back), a headshot kill (2 points) wins the bet and 90 % of it
    [Theory]
    [InlineData("Head Body", "Draw Match", 2000)]
    [InlineData("Body Head", "You win", 2900)]
    public void CountdownEndsInWinLoseOrDrawAndPays(string shots, string title, int coins)
    {
        // Traced: 2000 - 1000 = 1000 after the stake. A draw returns the 1000, giving 2000; a win
        // returns it plus 900, giving 2900.
        selectMode(2000);
        play("Countdown", "Single");
        foreach (string part in shots.Split(' ')) shoot(Enemy + "/Stickman/" + part);
        // Invoking onCountFinish directly ends the match without waiting out the clock.
        find<CountdownController>("Canvas/Time").onCountFinish.Invoke();
        run("wait 0.1");
        Assert.Equal(title, text("Canvas/GameOver/Title"));
        Assert.Equal("1", text("Canvas/GameOver/CompetitorScore"));
        Assert.Equal(coins, GamePref.getCoin());
        Assert.Equal(coins == 2900, GameObject.Find("Canvas/GameOver/BetCoin") != null);
    }

    [Fact]
    public void SurvivingTheServers60SecondsWinsAndPays()
    {
        selectMode(1000);
        play("Survival", "AllIn");
        // All 1000 is staked. Surviving the 60 s and the 2.1 s end pays 1000 + 900 = 1900.
        string shown = run("wait 60") + run("wait 2.1");
        Assert.Contains("Canvas/GameOver/Title: You win", shown);
        Assert.Contains("Canvas/GameOver/BetCoin/Value: 1900", shown);
        Assert.Equal(1900, GamePref.getCoin());
    }

    [Fact]
    public void RecordShowsTheWinRatioOfWinsAndLossesAndTopPlayersTheRank()
    {
        selectMode(500);
        // The short wait lets the record and the top-player list fill in.
        run("wait 0.1");
        Assert.Equal("50%", text("Canvas/PlayerRecord/WinRatio"));
        Assert.Equal("#3", text("Canvas/TopPlayer/Panel/Content/Player(Clone)/Rank"));
        var record = find<OnlinePlayerRecordController>("Canvas/PlayerRecord");
        // Wins 2 and losses 1 give 2/3, shown as 67%; draws don't enter the ratio. setRecord also
        // stores the record, as the next line reads back.
        record.setRecord(new FOnPlayerRecord.Records { win = 2, draw = 7, lose = 1 });
        Assert.Equal("67%", text("Canvas/PlayerRecord/WinRatio"));
        Assert.Equal(7, FOnPlayerRecord.getPlayerRecord().draw);
        // With no wins or losses the ratio shows 0%.
        record.setRecord(new FOnPlayerRecord.Records { draw = 3 });
        Assert.Equal("0%", text("Canvas/PlayerRecord/WinRatio"));
    }
}
