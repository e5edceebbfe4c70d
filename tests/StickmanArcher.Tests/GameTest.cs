using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

// Each test starts the game afresh from the example's start, with its own empty PlayerPrefs file.
public abstract class GameTest : IDisposable
{
    /// <summary>
    /// Each test instance gets its own prefs file, so coins, items and guide flags never carry over
    /// between tests.
    /// </summary>
    readonly string prefs = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".json");

    protected GameTest()
    {
        Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", prefs);
        // Setting it to null removes the variable, so a server answer set by a shop test never
        // reaches another test.
        Environment.SetEnvironmentVariable("STUDIO_SERVER_FILE", null);
    }

    public void Dispose()
    {
        File.Delete(prefs);
    }

    protected static string start(string scene = "StartScene") { return Game.start(scene); }
    protected static string run(string command) { return Game.run(command); }
    // a player who has seen the gameplay guide, which a first match plays
    protected static void guideSeen()
    {
        UnityEngine.StandIn.Host.Reset();
        foreach (GameBooleanPreference step in new[] { GuidePref.GuideAimingAction, GuidePref.GuideBoomAction, GuidePref.GuideAimingItem }) step.setValue(true);
    }

    /// <summary>
    /// A path that finds nothing throws a NullReferenceException here.
    /// </summary>
    protected static T find<T>(string path) where T : Component { return GameObject.Find(path).GetComponent<T>(); }
    protected static string text(string path) { return find<Text>(path).text; }

    // a match of a player who has seen the guide, its first enemy, and the player's shot: a drag on the aiming
    // console that shoots to the right
    protected static PlayingSceneController match => PlayingSceneController.instance;
    /// <summary>
    /// The 1 s wait lets the match spawn the player and the first enemy.
    /// </summary>
    protected static void play(string scene = "PlayingScene") { guideSeen(); start(scene); run("wait 1"); }
    protected const string Enemy = "Canvas/Enemies/Enemy(Clone)/StickmanArcher(Clone)", Shot = "drag Canvas/Player(Clone)/Console 0 0 -200 0";
    // a shot whose arrow hits the target
    protected static string shoot(string target) { return run(Shot) + run("hit " + target); }
}
