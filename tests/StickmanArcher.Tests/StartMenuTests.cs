/*
 * Runs the start menu through scripted clicks, restarting with start() to show what survives a new
 * run: best score, coins, guide progress, sound, hand and cleared data. It also checks the
 * fallback of the language texts and the coins' encrypted storage.
 */
using System.Globalization;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The start menu, its settings and the language texts.
public class StartMenuTests : GameTest
{
    [Fact]
    public void StartMenuShowsSavedBestScoreAndCoinsAndTappingPlayEndsTheGuide()
    {
        start();
        // The short wait lets the play-button guide appear.
        run("wait 0.2");
        Assert.NotNull(GameObject.Find("Canvas/Guide/PlayButtonGuide/View"));
        GamePref.updateScore(42);
        GamePref.addCoin(250);
        run("click Canvas/SinglePlayer");
        Assert.True(GuidePref.GuideStartGame.getValue());
        Assert.Equal("PlayingScene", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);

        start();
        run("wait 0.2");
        Assert.Equal("Best Score: 42", find<Text>("Canvas/SinglePlayer/Score").text);
        // Traced: 500 at the start plus 250 gives 750.
        Assert.Equal("750", find<Text>("Canvas/Coin/Text").text);
        Assert.Null(GameObject.Find("Canvas/Guide"));
    }

    [Fact]
    public void SettingsAreRememberedAndDoWhatTheySay()
    {
        start();
        run("click Canvas/SettingsButton");
        // Opening the settings pauses time until they are closed.
        Assert.Equal(0, Time.timeScale);
        run("click Canvas/Settings/Sound/ON");
        Assert.Equal(0, AudioListener.volume);
        run("click Canvas/Settings/Hand/HandLeft");
        run("click Canvas/Settings/Close");
        Assert.Equal(1, Time.timeScale);

        start();
        Assert.Equal(0, AudioListener.volume);
        // After choosing the left hand, the next run has no LeftHand object and plays in
        // PlayingSceneRight.
        Assert.Null(GameObject.Find("Canvas/Hand/LeftHand"));
        run("click Canvas/Sound");
        Assert.Equal(1, AudioListener.volume);
        run("click Canvas/SinglePlayer");
        Assert.Equal("PlayingSceneRight", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);

        start();
        GamePref.updateScore(42);
        GamePref.addCoin(-100);
        run("click Canvas/SettingsButton");
        // Clear data resets the best score to 0, coins to 500 and the hand choice, and leaves time
        // unpaused.
        run("click Canvas/Settings/ClearData");
        Assert.Equal("Best Score: 0", find<Text>("Canvas/SinglePlayer/Score").text);
        Assert.Equal("500", find<Text>("Canvas/Coin/Text").text);
        Assert.NotNull(GameObject.Find("Canvas/Hand/LeftHand"));
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void MissingLanguageFallsBackToEnglish()
    {
        // allText caches the texts statically. It is cleared before the run, so the texts are
        // reloaded under the changed culture, and again afterwards, so that later tests don't
        // reuse them.
        FieldInfo cache = typeof(GameLanguage).GetField("allText", BindingFlags.NonPublic | BindingFlags.Static);
        CultureInfo culture = CultureInfo.CurrentUICulture;
        try
        {
            CultureInfo.CurrentUICulture = new CultureInfo("vi-VN");
            cache.SetValue(null, null);
            start();
            Assert.Equal(SystemLanguage.Vietnamese, Application.systemLanguage);
            // The culture maps to Vietnamese, which has no texts, so the English "Play" is shown.
            Assert.Equal("Play", find<Text>("Canvas/SinglePlayer/Text").text);
        }
        finally
        {
            CultureInfo.CurrentUICulture = culture;
            cache.SetValue(null, null);
        }
    }

    // the rules they rest on: coins are kept encrypted and never go below 0
    [Fact]
    public void CoinsAreStoredEncryptedAndNeverBelowZero()
    {
        start();
        Assert.Equal(500, GamePref.getCoin());
        GamePref.addCoin(100);
        string stored = PlayerPrefs.GetString("Coin");
        // The stored value is not the plain number, but SimpleDecrypt gives it back.
        Assert.NotEqual("600", stored);
        Assert.Equal("600", EncryptString.SimpleDecrypt(stored));
        start();
        Assert.Equal(600, GamePref.getCoin());
        // 600 - 1000 is clamped to 0.
        GamePref.addCoin(-1000);
        Assert.Equal(0, GamePref.getCoin());
    }
}
