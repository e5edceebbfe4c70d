/*
 * Runs the online countdown match scene. Awake resets the static AI difficulty and picks up the
 * communicator instance. Start freezes time for the start-match count, spawns the player and
 * schedules the barrier animation. Each kill passes through addScore, which updates the local bar,
 * the score view and the server, then raises difficulty at fixed kill counts. The player respawns
 * two seconds after dying while playing is true. gameOver runs once per scene, clears playing and
 * shows the game-over menu, and the communicator calls it when the server reports the finish.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class OnlineCountdownSceneController : MonoBehaviour
{
    #region variables

    /// <summary>
    /// Counts kills, one per addScore call, and drives the difficulty thresholds. realScore adds
    /// headshot weighting.
    /// </summary>
    [NonSerialized] public int score = 0;
    [NonSerialized] public int realScore = 0;
    ScoreBarInterface barScoreController;

    public Transform barrierPanel;
    public Transform playerPrefab;

    public CountdownScoreViewController scoreView;

    public CountdownController countdownView;
    [NonSerialized] public StickmanArcherCharacter player;
    [NonSerialized] public bool playing;
    [NonSerialized] public int collectedCoin;

    public static OnlineCountdownSceneController instance;

    [NonSerialized] public Transform playingStickman;

    public OnlineCountdownCommunicate serverCommunicate;

    public StartMatchController startMatch;

    /// <summary>
    /// Lazily filled table of scores that grant a reward. See rewardSpawnInvoke.
    /// </summary>
    int[] _rewardSpawnInvoke;

    [NonSerialized] public bool playerAlive;
    

    void Awake()
    {
        instance = this;
        Application.targetFrameRate = 60;
        // These fields are static, so they keep values from the last match. Each scene load resets
        // them here.
        AutomaticStickmanController.perfectShotCountMin = 3;
        AutomaticStickmanController.perfectShotCountMax = 6;
        AutomaticStickmanController.shootDelay = 4.5f;
        // Relies on the communicator being constructed before this scene's Awake.
        serverCommunicate = OnlineCountdownCommunicate.instance;
    }
    void generatePlayer()
    {
        playerAlive = true;
        playing = true;
        // Keeps the current player if its archer is still alive, but still re-enables the playing
        // flags set above.
        if (player != null && player.archer!=null && player.archer.alive)
            return;
        // Clones the prefab under the same parent and places it at the prefab's sibling index,
        // which keeps its draw order in the UI.
        var newPlayer = Instantiate(playerPrefab, playerPrefab.parent, false);
        newPlayer.SetSiblingIndex(playerPrefab.GetSiblingIndex());

        var stickmanUpdater = newPlayer.GetComponentInChildren<StickmanUpdater>(true);
        stickmanUpdater.stickmanName = WeaponPref.getCurrentActiveWeapon().code;
        newPlayer.GetComponentInChildren<DragConsoleController>(true).onDie.AddListener(() => onPlayerDie());
        stickmanUpdater.onInitialized.AddListener(() =>
        {
            // On a respawn this removes the previous player's object two levels up and any dead
            // stickmen left on the StickmanA layer.
            if (player != null)
            {
                Destroy(player.transform.parent.parent.gameObject);
                foreach (var stickman in FindObjectsOfType<StickmanArcherController>())
                {
                    if (!stickman.alive && stickman.gameObject.layer == LayerMask.NameToLayer("StickmanA"))
                    {
                        Destroy(stickman.gameObject);
                    }
                }
            }
            player = stickmanUpdater.stickman;
            // Only respawns get the shield. The first spawn skips it and clears the flag.
            if (!playerFirstSpawn)
            {
                StartCoroutine(addShield(stickmanUpdater.stickman));
            }
            playerFirstSpawn = false;
        });
        newPlayer.gameObject.SetActive(true);
        playingStickman = newPlayer;
    }
    /// <summary>
    /// Applies a 5-second shield four times, about 0.1 s plus one frame apart.
    /// </summary>
    IEnumerator addShield(StickmanArcherCharacter player)
    {
        player.addShield(true,5f);
        yield return new WaitForSeconds(0.1f);
        yield return new WaitForEndOfFrame();
        player.addShield(true, 5f);
        yield return new WaitForSeconds(0.1f);
        yield return new WaitForEndOfFrame();
        player.addShield(true, 5f);
        yield return new WaitForSeconds(0.1f);
        yield return new WaitForEndOfFrame();
        player.addShield(true, 5f);
    }
    bool playerFirstSpawn = true;
    // Use this for initialization
    void Start()
    {
        barScoreController = FindObjectOfType<ScoreBarController>();
        barScoreController.initValue(score);
        playing = true;
        // The barrier rotates first at 60 s and unrotates at 120 s. It then toggles every 120 s,
        // so it alternates 60 s on and 60 s off.
        InvokeRepeating("rotateBarrier", 60f, 120f);
        InvokeRepeating("unRotateBarrier", 120f, 120f);
        StartCoroutine(_startMatch());
        // Spawning waits for the end of the frame.
        StartCoroutine(UniGOFunc.endFrameCoroutine(() =>
        {
            generatePlayer();
        }));
    }
    IEnumerator _startMatch()
    {
        yield return new WaitForEndOfFrame();
        // Pauses the game until the start-match count finishes. The callback restores time and
        // starts the match timer from the server's countStartSecond.
        Time.timeScale = 0f;
        startMatch.startCount(() =>
        {
            Time.timeScale = 1f;
            instance.countdownView.resetTime(OnlineCountdownCommunicate.instance.countdownStartInformation.countStartSecond);
        });
    }

    public void addScore(StickmanArcherCharacter stickmanArcherCharacter)
    {
        // Kills after gameOver are ignored.
        if (!playing)
            return;
        Debug.Log(stickmanArcherCharacter);
        score++;
        barScoreController.addScore(1, new Vector2(0, 0));

        realScore += stickmanArcherCharacter.lastHitHeadshot ? 2 : 1;
        scoreView.setPlayerScore(realScore);
        serverCommunicate.addScore(stickmanArcherCharacter.lastHitHeadshot);

        // score grows by exactly 1 per call, so each equality check below fires once. At 4,
        // spawned stickmen start moving and AI perfect shots drop to 2–4. At 7 the barrier
        // appears. At 10 perfect shots drop to 1–3 with a 3.5 s delay. At 12 the player starts
        // moving. At 15 perfect shots are 1–2. At 20 they are 1 and a second spawner is added. At
        // 30 the delay is 3 s. At 50 and 60 a spawner gets super health.
        if (score == 4)
        {
            foreach (var spanwer in FindObjectsOfType<AutomaticSpawnController>())
                spanwer.isStickmanMove = true;
        }

        if (score == 7)
        {
            barrierPanel.gameObject.SetActive(true);
        }

        if (score == 12)
        {
            moveStickarcher(player.GetComponentInParent<StickmanUpdater>());
            // The prefab is also made movable, so players cloned from it later move as well.
            moveStickarcher(playerPrefab.GetComponentInChildren<StickmanUpdater>(true));
        }

        if (score == 4)
        {
            AutomaticStickmanController.perfectShotCountMin = 2;
            AutomaticStickmanController.perfectShotCountMax = 4;
        }

        if (score == 10)
        {
            AutomaticStickmanController.perfectShotCountMin = 1;
            AutomaticStickmanController.perfectShotCountMax = 3;
        }

        if (score == 15)
        {
            AutomaticStickmanController.perfectShotCountMin = 1;
            AutomaticStickmanController.perfectShotCountMax = 2;
        }

        if (score == 20)
        {
            AutomaticStickmanController.perfectShotCountMin = 1;
            AutomaticStickmanController.perfectShotCountMax = 1;
        }

        if (score == 10)
        {
            AutomaticStickmanController.shootDelay = 3.5f;
        }

        if (score == 30)
        {
            AutomaticStickmanController.shootDelay = 3f;
        }

        if (score == 50)
        {
            stickmanSuperHealth();
        }
        if (score == 60)
        {
            stickmanSuperHealth();
        }

        if (score == 20)
        {
            twoStickman();
        }
    }
    int[] rewardSpawnInvoke {
        get
        {
            // Entry 0 is -1, which score never equals. Entry 1 is 11–29. Each entry i ≥ 2 falls in
            // [max(entry1 + 15, (i−1)·30), i·30), giving one reward per 30-point window. For
            // example, with entry1 = 20, entry 2 is 35–59 and entry 3 is 60–89.
            if (_rewardSpawnInvoke == null)
            {
                _rewardSpawnInvoke = new int[51];
                _rewardSpawnInvoke[0] = -1;
                _rewardSpawnInvoke[1] = UnityEngine.Random.Range(11, 30);
                for (int i = 2; i < _rewardSpawnInvoke.Length; i++)
                {
                    _rewardSpawnInvoke[i] = UnityEngine.Random.Range(Mathf.Max(_rewardSpawnInvoke[1] + 15, (i - 1) * 30), i * 30);
                }
            }
            return _rewardSpawnInvoke;
        }
    }
    public bool hasReward(int score)
    {
        return rewardSpawnInvoke.Contains(score);
    }
    public int getCurrentPlayingScore()
    {
        return score;
    }

    void moveStickarcher(StickmanUpdater stickmanUpdater)
    {
        // Adds ping-pong movement at speed 120 between the points under the sibling
        // StickmanMovePoint.
        MovableObject mo = stickmanUpdater.gameObject.AddComponent<MovableObject>();
        mo.speed = 120;
        mo.loopType = iTween.LoopType.pingPong;

        Transform points = stickmanUpdater.transform.parent.Find("StickmanMovePoint");
        // Moves the path object to the stickman's current x so the motion starts from where it
        // stands.
        points.position = new Vector3(stickmanUpdater.transform.position.x, points.position.y, points.position.z);

        mo.points = points;
        // Stops the motion when this stickman dies.
        stickmanUpdater.onDie.AddListener(() =>
        {
            mo.stopMove();
        });
    }
    public void onPlayerDie()
    {
        playerAlive = false;
        // playerAlive is cleared even after the match ends, but respawning happens only while
        // playing.
        if (!playing)
            return;
        StartCoroutine(delayCoroutine(() => { generatePlayer(); }, 2f));
    }
    IEnumerator delayCoroutine(System.Action act, float second)
    {
        yield return new WaitForSeconds(second);
        act();
    }

    public void rotateBarrier()
    {
        barrierPanel.GetComponent<Animator>().SetBool("Rotate", true);
    }
    public void unRotateBarrier()
    {
        barrierPanel.GetComponent<Animator>().SetBool("Rotate", false);
    }

    public void toStartMenu()
    {
        SceneManager.startMenu();
    }
    public void resetGame()
    {
        SceneManager.resetCurrentScene();
    }

    bool goNextmenu;
    public OnlineCountdownGameOverController gameOverMenu;
    /// <summary>
    /// goNextmenu makes repeat calls do nothing. With a delay of 0 the menu shows at once,
    /// otherwise after that many seconds.
    /// </summary>
    public void gameOver(float delay=0)
    {
        if (goNextmenu)
            return;
        goNextmenu = true;
        playing = false;
        if (delay == 0)
            showGameOverMenu();
        else
            StartCoroutine(showGameOverMenu(delay));
    }
    IEnumerator showGameOverMenu(float delay)
    {
        yield return new WaitForSeconds(delay);
        showGameOverMenu();
    }
    void showGameOverMenu()
    {
        gameOverMenu.gameObject.SetActive(true);
    }

    /// <summary>
    /// Checks each canvas for a child or path with this name and returns the first match, or null.
    /// </summary>
    public Transform find(string name)
    {
        foreach (var item in FindObjectsOfType<Canvas>())
        {
            Transform result = item.transform.Find(name);
            if (result != null)
            {
                return result;
            }
        }
        return null;
    }

    void stickmanSuperHealth()
    {
        // Only the first spawner whose superHealth returns true is upgraded.
        foreach (var item in FindObjectsOfType<AutomaticSpawnController>())
        {
            if (item.superHealth())
                return;
        }
    }

    bool twoStickmanAdded;
    void twoStickman()
    {
        // Runs once. If the scene has no TwoAutomaticStickman object, nothing changes.
        if (twoStickmanAdded)
            return;
        twoStickmanAdded = true;
        var twoStickmanObject = GameObject.Find("TwoAutomaticStickman");
        if (twoStickmanObject == null)
            return;
        var twoStickmanSpawner = twoStickmanObject.transform;
        var automaticSpawn = FindObjectOfType<AutomaticSpawnController>();
        // Clones the existing spawner and duplicates it under TwoAutomaticStickman. The clones are
        // added after the container's first two children, so GetChild(0) and GetChild(1) below
        // still return the original spawn points. Each clone copies the layout of one point, and
        // then the points and the original spawner are destroyed.
        AutomaticSpawnController automaticSpawn1 = cloneSpawner(automaticSpawn);
        automaticSpawn1.transform.SetParent(twoStickmanSpawner);
        AutomaticSpawnController automaticSpawn2 = Instantiate(automaticSpawn1.transform, automaticSpawn1.transform.parent, false).GetComponent<AutomaticSpawnController>();

        RectTransform spawnPoint1 = twoStickmanSpawner.GetChild(0).GetComponent<RectTransform>();
        RectTransform spawnPoint2 = twoStickmanSpawner.GetChild(1).GetComponent<RectTransform>();
        updateSameSize(spawnPoint2, automaticSpawn1.transform);
        updateSameSize(spawnPoint1, automaticSpawn2.transform);
        twoStickmanSpawner.name += "[Updated]";
        // The original spawner component is removed at once, while its object is left for 10
        // seconds.
        Destroy(automaticSpawn.gameObject,10);
        Destroy(automaticSpawn);
        Destroy(spawnPoint1.gameObject);
        Destroy(spawnPoint2.gameObject);

    }

    AutomaticSpawnController cloneSpawner(AutomaticSpawnController source)
    {
        // Builds a new RectTransform object holding copies of the source's first two children, its
        // spawning point and move point. Their names are restored to drop the clone suffix, and
        // the spawner component is then copied onto it.
        GameObject go = new GameObject();
        go.name = source.name;
        go.AddComponent<RectTransform>();
        Transform spawningPoint = Instantiate(source.transform.GetChild(0), go.transform, false);
        Transform stickmanMovePoint = Instantiate(source.transform.GetChild(1), go.transform, false);
        spawningPoint.name = source.transform.GetChild(0).name;
        stickmanMovePoint.name = source.transform.GetChild(1).name;
        return UniGOFunc.CopyComponent(source, go.gameObject);
    }

    static void updateSameSize(Transform from,Transform to)
    {
        RectTransform rectTransformFrom = from.GetComponent<RectTransform>();
        RectTransform rectTransformTo = to.GetComponent<RectTransform>();
        // Anchors and offsets are copied only when the source has a RectTransform. Position is
        // always copied in world space, but rotation and scale are copied as local values.
        if (rectTransformFrom != null)
        {
            rectTransformTo.offsetMax = rectTransformFrom.offsetMax;
            rectTransformTo.offsetMin = rectTransformFrom.offsetMin;
            rectTransformTo.anchorMin = rectTransformFrom.anchorMin;
            rectTransformTo.anchorMax = rectTransformFrom.anchorMax;
        }
        to.position = from.position;
        to.localRotation = from.localRotation;
        to.localScale = from.localScale;
    }

    public void shareButton()
    {
        GlobalFunction.onePlayerShareScore();
    }
    public void backButton()
    {
        // Tells the server the player left before leaving the scene.
        OnlineCountdownCommunicate.instance.playerExit();
        OnlineSceneManager.loadSelectMode();
    }
    public void countFinish()
    {

        OnlineCountdownCommunicate.instance.countFinish();
    }
    #endregion
}
