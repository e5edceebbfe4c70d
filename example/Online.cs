// Stands in for Unity's scene files of online play: `Select Play Mode` (name, mode, bet, the player's record,
// the top players), `Loading` (a practice match while the simulated server pairs a competitor), `Countdown` and
// `Survival` (the matches and their game-over menus); and for the start count's Animator clip, whose events call
// the count's end. The objects, field values and wiring that the online scripts look up or call.
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static partial class Game
{
    static void registerOnline()
    {
        scenes["Select Play Mode"] = buildSelectPlayMode;
        scenes["Loading"] = buildLoading;
        scenes["Countdown"] = buildCountdown;
        scenes["Survival"] = buildSurvival;
    }

    static void buildSelectPlayMode()
    {
        make<Camera>("Main Camera", null);
        OnlineSelectPlayModeSceneController scene = make<OnlineSelectPlayModeSceneController>("Canvas", null, typeof(Canvas));
        GameObject canvas = scene.gameObject;
        button("Back", canvas, null, scene.backButton);

        // the name popup (first visit), the modes, the bets
        OnlineSelectNameController name = scene.selectNameView = make<OnlineSelectNameController>("SelectName", canvas);
        name.inputField = make<Text>("Input", name.gameObject, typeof(InputField));
        button("OK", name.gameObject, null, name.OK);
        OnlineSelectModeController mode = scene.selectModeView = make<OnlineSelectModeController>("SelectMode", canvas);
        button("Countdown", mode.gameObject, null, mode.Countdown);
        button("Survival", mode.gameObject, null, mode.Survival);
        OnlineSelectBetController bet = mode.selectBetView = make<OnlineSelectBetController>("SelectBet", canvas);
        button("Single", bet.gameObject, null, bet.singleButton);
        button("AllIn", bet.gameObject, null, bet.allinButton);

        // the player's record
        OnlinePlayerRecordController r = scene.playerRecord = make<OnlinePlayerRecordController>("PlayerRecord", canvas);
        (r.win, r.draw, r.lose, r.mwin, r.win_ratio, r.kills, r.headshot, r.survival_score, r.countdown_score) = (label("Win", r.gameObject),
            label("Draw", r.gameObject), label("Lose", r.gameObject), label("MWin", r.gameObject), label("WinRatio", r.gameObject),
            label("Kills", r.gameObject), label("Headshot", r.gameObject), label("SurvivalTime", r.gameObject), label("CountdownScore", r.gameObject));

        // the top players: the list scrolls in its panel; the arranger copies the player's item or the others'
        OnlineTopPlayerController top = scene.topPlayer = make<OnlineTopPlayerController>("TopPlayer", canvas, typeof(Animator));
        ScrollRect scroll = make<ScrollRect>("Panel", top.gameObject);
        top.panel = scroll.transform;
        scroll.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 300);
        OnlineTopPlayerArranger arranger = top.arranger = make<OnlineTopPlayerArranger>("Content", scroll.gameObject);
        scroll.content = arranger.panelRect;
        (arranger.paddingTop, arranger.paddingBottom, arranger.space) = (10, 10, 50);
        OnlineTopPlayerItemController item(string itemName)
        {
            OnlineTopPlayerItemController i = make<OnlineTopPlayerItemController>(itemName, arranger.gameObject);
            (i.number, i.playerName, i.score) = (label("Rank", i.gameObject), label("Name", i.gameObject), label("Coin", i.gameObject));
            return i;
        }
        (arranger.player, arranger.anotherPlayer) = (item("Player"), item("Other"));
        foreach (Component view in new Component[] { name, mode, bet, r, top }) view.gameObject.SetActive(false);
    }

    // Loading: a practice match against the spawner's enemies while the server pairs a competitor; cancel goes back
    static void buildLoading()
    {
        make<Camera>("Main Camera", null);
        GameObject canvas = make("Canvas", null, typeof(Canvas));
        OnlineLoadingSceneController loading = make<OnlineLoadingSceneController>("OnlineLoadingSceneController", null, typeof(OnlineLoadingCommunicate));
        loading.playerPrefab = matchPlayer(canvas, "Player", -450, -400);
        onlineEnemies(canvas).onAStickmanDie.AddListener(() => loading.addScore(1));
        button("Cancel", canvas, null, loading.backButton);
    }

    static void buildCountdown()
    {
        OnlineCountdownSceneController match = make<OnlineCountdownSceneController>("OnlineCountdownSceneController", null,
            typeof(OnlineCountdownSequeneAction), typeof(LoadInitializedValue));
        GameObject canvas = onlineMatch(out match.playerPrefab, out match.scoreView, out match.startMatch, out match.barrierPanel, match.addScore);
        match.countdownView = make<CountdownController>("Time", canvas, typeof(Text));
        match.countdownView.duration = 60;
        match.countdownView.onCountFinish.AddListener(match.countFinish);
        OnlineCountdownGameOverController over = match.gameOverMenu = make<OnlineCountdownGameOverController>("GameOver", canvas);
        (over.title, over.time, over.playerName, over.playerScore, over.playerHeadshot, over.competitorName, over.competitorScore,
            over.competitorHeadshot, over.betCoin) = resultMenu(over.gameObject, over.replayButton, over.homeButton, match.shareButton);
        over.betCoinGameObject = over.betCoin.transform.parent;
        over.gameObject.SetActive(false);
    }

    static void buildSurvival()
    {
        OnlineSurvivalSceneController match = make<OnlineSurvivalSceneController>("OnlineSurvivalSceneController", null,
            typeof(OnlineSurvivalSequeneAction), typeof(LoadInitializedValue));
        GameObject canvas = onlineMatch(out match.playerPrefab, out match.scoreView, out match.startMatch, out match.barrierPanel, match.addScore);
        match.countupView = make<CountupController>("Time", canvas);
        match.countupView.text = match.countupView.gameObject.AddComponent<Text>();
        OnlineSurvivalGameOverController over = match.gameOverMenu = make<OnlineSurvivalGameOverController>("GameOver", canvas);
        (over.title, over.time, over.playerName, over.playerScore, over.playerHeadshot, over.competitorName, over.competitorScore,
            over.competitorHeadshot, over.betCoin) = resultMenu(over.gameObject, over.replayButton, over.homeButton, match.shareButton);
        over.betCoinGameObject = over.betCoin.transform.parent;
        over.gameObject.SetActive(false);
    }

    // what the two matches share: the player, the enemies (each kill to the scene's addScore), the score bar, both
    // names and scores, the start count (hidden until the scene starts it) and the barrier that comes at 7 kills
    static GameObject onlineMatch(out Transform player, out CountdownScoreViewController scores, out StartMatchController count,
        out Transform barrier, UnityAction<StickmanArcherCharacter> addScore)
    {
        make<Camera>("Main Camera", null);
        GameObject canvas = make("Canvas", null, typeof(Canvas));
        player = matchPlayer(canvas, "Player", -450, -400);
        onlineEnemies(canvas).dieEvent.AddListener(addScore);
        label("Value", make("ScoreBar", canvas, typeof(ScoreBarController)), "0");
        scores = make<CountdownScoreViewController>("Scores", canvas);
        (scores.playerName, scores.playerScore, scores.competitorName, scores.competitorScore) =
            (label("PlayerName", scores.gameObject), label("PlayerScore", scores.gameObject, "0"), label("CompetitorName", scores.gameObject), label("CompetitorScore", scores.gameObject, "0"));
        count = make<StartMatchController>("StartMatch", canvas, typeof(Animator), typeof(StartCountAnimation));
        count.text = label("Text", count.gameObject);
        count.gameObject.SetActive(false);
        barrier = make("Barrier", canvas, typeof(Animator), typeof(Image)).transform;
        barrier.gameObject.SetActive(false);
        return canvas;
    }

    // the enemies' spawner (they drop no coins online; it splits in two at 20 kills)
    static AutomaticSpawnController onlineEnemies(GameObject canvas)
    {
        AutomaticSpawnController spawner = enemySpawner(canvas, 420, -120);
        spawner.GetComponentInChildren<StickmanUpdater>(true).dieforCoin = false;
        return spawner;
    }

    // a game-over menu: the result, the time, both names, scores and headshots, the coins won (hidden when none);
    // replay, home and share (the scene's)
    static (Text, Text, Text, Text, Text, Text, Text, Text, Text) resultMenu(GameObject menu, UnityAction replay, UnityAction home, UnityAction share)
    {
        Text t(string name) => label(name, menu);
        var texts = (t("Title"), t("Time"), t("PlayerName"), t("PlayerScore"), t("PlayerHeadshot"), t("CompetitorName"),
            t("CompetitorScore"), t("CompetitorHeadshot"), label("Value", make("BetCoin", menu)));
        button("Replay", menu, null, replay);
        button("Home", menu, null, home);
        button("Share", menu, null, share);
        return texts;
    }

    // the start count's clip (it runs in unscaled time while the match waits): its events start the match when
    // the count ends and then hide the count
    class StartCountAnimation : MonoBehaviour
    {
        void OnEnable()
        {
            StartCoroutine(count());
        }

        IEnumerator count()
        {
            yield return new WaitForSecondsRealtime(StartMatchController.startMatchCountStandardTime);
            gameObject.SendMessage("startGame");
            gameObject.SendMessage("fullyHide");
        }
    }
}
