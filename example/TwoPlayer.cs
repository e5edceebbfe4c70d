// Stands in for Unity's scene file TwoPlayer.unity (the two-player match): two players facing each other, each
// with its own aiming console (the right-hand one turns its stickman to the drag), and the wiring that the scene
// holds: a player's console, when its stickman dies, shows the other player as the winner, with buttons home and
// to play again.
using UnityEngine;
using UnityEngine.UI;

public static partial class Game
{
    static void registerTwoPlayer()
    {
        scenes["TwoPlayer"] = buildTwoPlayer;
    }

    // the screen is 1280 x 720 around (0, 0): player 1 on the left, player 2 on the right, each stickman above
    // its half's console; both play the first weapon
    static void buildTwoPlayer()
    {
        globals();
        make<Camera>("Main Camera", null);
        GameObject canvas = rectSize(make<Canvas>("Canvas", null), 1280, 720).gameObject;

        GameObject result = make("Result", canvas);
        Text winner = label("Winner", result);
        make<Button>("Home", result, typeof(Image)).onClick.AddListener(SceneManager.startMenu);
        make<Button>("Replay", result, typeof(Image)).onClick.AddListener(SceneManager.resetCurrentScene);
        result.SetActive(false);

        (string name, float x, bool left)[] players = { ("Player1", -450, true), ("Player2", 450, false) };
        foreach (var p in players)
        {
            Transform player = matchPlayer(canvas, p.name, p.x, p.x * 8 / 9, p.left);
            player.GetComponentInChildren<StickmanUpdater>(true).stickmanName = "StickmanArcher";
            DragConsoleController console = player.GetComponentInChildren<DragConsoleController>(true);
            console.flipStickman = !p.left;
            string other = p.left ? "Player 2" : "Player 1";
            console.onDie.AddListener(() => result.SetActive(true));
            console.onDie.AddListener(() => winner.text = other + " wins");
            player.gameObject.SetActive(true);
        }
    }
}
