using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The two-player match, from the start menu's button to its result.
public class TwoPlayerTests : GameTest
{
    /// <summary>
    /// Both archers are clones of the same prefab, so only their parent path tells them apart.
    /// </summary>
    const string one = "Canvas/Player1/Archer/StickmanArcher(Clone)", two = "Canvas/Player2/Archer/StickmanArcher(Clone)";

    static int count(ArchievementType type)
    {
        // First throws if no achievement of that type is listed.
        return ArchievementList.instance.list.First(a => a.type == (int)type).achievement.value.getValue();
    }

    // the newest flying arrow of a side (ArrowA: player 1's, ArrowB: player 2's) flies right (> 0) or left
    static float flying(string side)
    {
        return Object.FindObjectsOfType<ArrowController>().Last(a => a.status == ArrowController.ArrowStatus.simulating
            && a.gameObject.layer == LayerMask.NameToLayer(side)).GetComponent<Rigidbody2D>().velocity.x;
    }

    static string scene()
    {
        return UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
    }

    [Fact]
    public void TwoPlayersShootEachOtherUntilOneWins()
    {
        start();
        // The counters persist between runs, so the test compares against these starting values.
        int matches = count(ArchievementType.PlayTwoPlayerMode), headshots = count(ArchievementType.Headshot), kills = count(ArchievementType.KillEnemy);
        run("click Canvas/TwoPlayers");
        Assert.Equal("TwoPlayer", scene());
        Assert.Equal(matches + 1, count(ArchievementType.PlayTwoPlayerMode));

        // player 1 pulls to the left and shoots right; player 2 pulls to the right and shoots left
        run("drag Canvas/Player1/Console 100 0 -100 0");
        Assert.True(flying("ArrowA") > 0);
        run("hit " + two + "/Stickman/Body");
        // A body hit costs 30 of 100 health.
        Assert.Equal(70, find<HealthController>(two + "/Health").currentHealth);
        run("drag Canvas/Player2/Console -100 0 100 0");
        Assert.True(flying("ArrowB") < 0);
        run("hit " + one + "/Stickman/Head");
        // A head hit costs 90, leaving 10.
        Assert.Equal(10, find<HealthController>(one + "/Health").currentHealth);
        Assert.Null(GameObject.Find("Canvas/Result"));

        // a lethal head hit: player 1 wins; it counts as a headshot, not as a single-player kill
        run("drag Canvas/Player1/Console 100 0 -100 0");
        // Player 2 is at 70, so this head hit is lethal.
        run("hit " + two + "/Stickman/Head");
        // The short wait lets the result screen appear.
        run("wait 0.1");
        Assert.Equal("Player 1 wins", find<Text>("Canvas/Result/Winner").text);
        // The loser's console is removed; the winner's stays.
        Assert.Null(GameObject.Find("Canvas/Player2/Console"));
        Assert.NotNull(GameObject.Find("Canvas/Player1/Console"));
        Assert.Equal(headshots + 1, count(ArchievementType.Headshot));
        Assert.Equal(kills, count(ArchievementType.KillEnemy));

        run("click Canvas/Result/Replay");
        Assert.Equal("TwoPlayer", scene());
        Assert.Null(GameObject.Find("Canvas/Result"));
        // Replay restarts the scene with full health.
        Assert.Equal(100, find<HealthController>(two + "/Health").currentHealth);
        run("drag Canvas/Player2/Console -100 0 100 0");
        run("hit " + one + "/Stickman/Head");
        // Two head hits take 100 to 10, then below zero.
        run("hit " + one + "/Stickman/Head");
        Assert.Equal("Player 2 wins", find<Text>("Canvas/Result/Winner").text);
        run("click Canvas/Result/Home");
        Assert.Equal("StartScene", scene());
    }
}
