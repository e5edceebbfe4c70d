/*
 * Runs a single-player round: it spawns the player stickman, counts score, makes the enemies
 * harder at fixed score steps, and ends the round through one save-me offer followed by the
 * game-over panel. The static playing flag is shared state: addScore and onPlayerDie ignore calls
 * while it is false, and generatePlayer sets it back to true. Start sets up the score bar,
 * schedules barrier rotation and creates the first player; later players come from respawns after
 * a guide death or a save-me purchase.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Firebase.Analytics;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PlayingSceneController : MonoBehaviour
{
    public Transform barrierPanel;

    public Transform playerPrefab;

    private int score;
    /// <summary>
    /// Read once in Awake from GamePref, so it always holds the record from before this round, even
    /// after gameOver updates the saved score.
    /// </summary>
    private int bestScore;
    private ScoreBarInterface scorebar;
    public SaveMeMenuController saveMeMenu;

    [NonSerialized] public StickmanArcherCharacter player;
    public static bool playing;
    [NonSerialized] public int collectedCoin;

    public static PlayingSceneController instance;

    [NonSerialized] public Transform playingStickman;
    public ItemSpawnController videoRewardSpawner;

    private int[] _rewardSpawnInvoke;

    [NonSerialized] public bool playerAlive;


    /// <summary>
    /// True while the save-me menu waits for an answer; a completed purchase clears it, so closing
    /// the menu afterwards does not end the game.
    /// </summary>
    private bool processingSaveMe = false;

    public GameOverMenuController gameOverMenu;

    /// <summary>
    /// Only the first death outside the guide gets the save-me offer; any later death goes straight
    /// to game over.
    /// </summary>
    private bool firstDie = true;

    /// <summary>
    /// The AutomaticStickmanController values are static and addScore lowers them during play, so
    /// they are reset here to the starting difficulty (3 to 6 perfect shots, 4.5 s shoot delay) for
    /// each new scene.
    /// </summary>
    void Awake()
    {
        PlayingSceneController.instance = this;
        
        Application.targetFrameRate = 60;
        PELSAREXGlobal.Instance.callhidemyad();
        bestScore = GamePref.getScore();

        AutomaticStickmanController.perfectShotCountMin = 3;
        AutomaticStickmanController.perfectShotCountMax = 6;
        AutomaticStickmanController.shootDelay = 4.5f;
        Firebase.Analytics.FirebaseAnalytics.LogEvent("play one player");
    }

    /// <summary>
    /// Sets alive and playing before the check, so calling it while the current archer still lives
    /// only resumes play. Otherwise it clones the hidden prefab beside itself at the same sibling
    /// index and names the stickman after the active weapon's code.
    /// </summary>
    private void generatePlayer()
    {
        playerAlive = true;
        playing = true;


        if (player != null && player.archer != null && player.archer.alive)
            return;


        var stickman = Instantiate(playerPrefab, playerPrefab.parent, false);
        stickman.SetSiblingIndex(playerPrefab.GetSiblingIndex());
        var updater = stickman.GetComponentInChildren<StickmanUpdater>(true);
        updater.stickmanName = WeaponPref.getCurrentActiveWeapon().code;

        var dragController = stickman.GetComponentInChildren<DragConsoleController>(true);
        dragController.onDie.AddListener(onPlayerDie);
        // When the new stickman is ready, the old player's root (two parents up) and any dead
        // archers on the StickmanA layer are destroyed; respawns get a shield, the first spawn
        // does not.
        updater.onInitialized.AddListener(delegate
        {
            if (this.player != null)
            {
                Destroy(this.player.transform.parent.parent.gameObject);
                var allStickmanArcher = FindObjectsOfType<StickmanArcherController>();
                foreach (var stickmanArcherController in allStickmanArcher)
                {
                    if (!stickmanArcherController.alive && stickmanArcherController.gameObject.layer ==
                        LayerMask.NameToLayer("StickmanA"))
                    {
                        Destroy(stickmanArcherController.gameObject);
                    }
                }
            }
            
            

            this.player = updater.stickman;
            
            if (!firstSpawn)
                StartCoroutine(addShield(updater.stickman));


           
            firstSpawn = false;
        });

        stickman.gameObject.SetActive(true);
        playingStickman = stickman;
    }

    bool firstSpawn = true;
    /// <summary>
    /// Applies a 5 s shield four times, about 0.1 s plus one frame apart.
    /// </summary>
    IEnumerator addShield(StickmanArcherCharacter stickman)
    {
       stickman.addShield(true,5f);
        yield return new WaitForSeconds(0.1f);
        yield return new WaitForEndOfFrame();

        stickman.addShield(true,5f);
        yield return new WaitForSeconds(0.1f);
        yield return new WaitForEndOfFrame();

        stickman.addShield(true,5f);
        yield return new WaitForSeconds(0.1f);
        yield return new WaitForEndOfFrame();
        stickman.addShield(true,5f);
    }

    void Start()
    {
        scorebar = FindObjectOfType<ScoreBarController>();
        scorebar.initValue(score);
        PlayingSceneController.playing = true;
        // Rotation starts at 60 s and is undone at 120 s, and both repeat every 120 s, so the
        // barrier rotates during 60–120 s, 180–240 s and so on.
        InvokeRepeating("rotateBarrier", 60f, 120f);
        InvokeRepeating("unRotateBarrier", 120f, 120f);
        StartCoroutine(UniGOFunc.endFrameCoroutine(generatePlayer));
    }

    /// <summary>
    /// Each threshold below uses ==, so it fires only when the running total lands exactly on that
    /// value; going from 3 straight to 5 skips every step tied to 4.
    /// </summary>
    public void addScore(int score)
    {
        if (!playing)
        {
            return;
        }

        this.score += score;
        scorebar.addScore(score, new Vector2(0, 0));

        // From 4 points on, the enemy spawners move their stickmen.
        if (this.score == 4)
        {
            var things = FindObjectsOfType<AutomaticSpawnController>();
            foreach (var thing in things)
            {
                thing.isStickmanMove = true;
            }
        }


        if (this.score == 7)
            barrierPanel.gameObject.SetActive(true);

        if (this.score == 12)
        {
            // The mover is also added to the hidden prefab, so stickmen cloned from it on a later
            // respawn carry it too.
            this.moveStickarcher(player.GetComponentInParent<StickmanUpdater>());
            this.moveStickarcher(playerPrefab.GetComponentInChildren<StickmanUpdater>(true));
        }


        // The perfect-shot range narrows from 3–6 to 2–4 at 4 points, 1–3 at 10, 1–2 at 15 and 1–1
        // at 20.
        if (this.score == 4)
        {
            AutomaticStickmanController.perfectShotCountMin = 2;
            AutomaticStickmanController.perfectShotCountMax = 4;
        }
        
        if (this.score == 10)
        {
            AutomaticStickmanController.perfectShotCountMin = 1;
            AutomaticStickmanController.perfectShotCountMax = 3;
        }

        if (this.score == 15)
        {
            AutomaticStickmanController.perfectShotCountMin = 1;
            AutomaticStickmanController.perfectShotCountMax = 2;
        }
        
        if (this.score == 20)
        {
            AutomaticStickmanController.perfectShotCountMin = 1;
            AutomaticStickmanController.perfectShotCountMax = 1;
        }
        
        

        // The shoot delay drops from 4.5 s to 3.5 s at 10 points and to 3 s at 30.
        if (this.score == 10)
        {
            AutomaticStickmanController.shootDelay = 3.5f;
        }

        if (this.score == 30)
        {
            AutomaticStickmanController.shootDelay = 3f;
        }

        if (this.score == 50)
        {
            stickmanSuperHealth();
        }

        if (this.score == 60)
        {
            stickmanSuperHealth();
        }

        if (this.score == 20)
        {
            twoStickman();
        }

        // A video reward spawns only when at least two of the four item counts are below 5; for
        // counts of 3, 7, 4 and 9, two are below 5, so it spawns.
        if (hasReward(this.score))
        {
            var arr = new[]
                {ItemPref.getHealthItem(), ItemPref.getShieldItem(), ItemPref.getSuperDamageItem(), ItemPref.getFreezeItem()};
            if (arr.Where(a=>a<5).Count() >= 2)
            {
                videoRewardSpawner.genNewItem();
            }
        }
    }


    /// <summary>
    /// Built lazily once per controller with 51 reward scores. Entry 1 is drawn from 11–29, and
    /// each later entry i is drawn from max(first + 15, (i − 1) × 30) up to i × 30, exclusive. With
    /// a first value of 20, entry 2 falls in 35–59 and entry 3 in 60–89, so about one reward comes
    /// in each 30-point window.
    /// </summary>
    private int[] rewardSpawnInvoke
    {
        get
        {
            if (_rewardSpawnInvoke == null)
            {
                _rewardSpawnInvoke = new int[51];
                _rewardSpawnInvoke[0] = -1;
                _rewardSpawnInvoke[1] = UnityEngine.Random.Range(11, 30);
                for (int i = 2; i < _rewardSpawnInvoke.Length; i++)
                {
                    _rewardSpawnInvoke[i] =
                        UnityEngine.Random.Range(Mathf.Max(_rewardSpawnInvoke[1] + 15, (i - 1) * 30), i * 30);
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

    /// <summary>
    /// Adds a ping-pong mover at speed 120 aimed at the sibling StickmanMovePoint. The point's x is
    /// moved to the stickman's current x first, so only its y and z differ.
    /// </summary>
    void moveStickarcher(StickmanUpdater stickman)
    {
        var stick = stickman.gameObject.AddComponent<MovableObject>();
        stick.speed = 120;
        stick.loopType = iTween.LoopType.pingPong;
        var point = stickman.transform.parent.Find("StickmanMovePoint");
        point.position = new Vector3(stickman.transform.position.x, point.position.y, point.position.z);
        stick.points = point;
    }

    /// <summary>
    /// playerAlive is cleared even when play has already stopped. During the guide the player
    /// respawns after 2.5 s and the round continues; otherwise playing is set to false, so further
    /// scores and deaths are ignored until a respawn.
    /// </summary>
    public void onPlayerDie()
    {
        playerAlive = false;
        if (!PlayingSceneController.playing)
        {
            return;
        }

        if (GamePlayGuideController.inGuide)
        {
            StartCoroutine(delayCoroutine(2.5f, generatePlayer));

        }

        else
        {
            if (score > bestScore)
            {
                ArchievementList.instance.addHighScoreArchievement(1);
            }
            if (firstDie)
            {
                StartCoroutine(showSaveMeMenu(1.5f));
            }
            else
            {
                gameOver(1.5f);
            }

            firstDie = false;


            PlayingSceneController.playing = false;
        }
    }

    IEnumerator delayCoroutine(float delay, Action action)
    {
        yield return new WaitForSeconds(delay);
        action();
        yield break;
    }

    /// <summary>
    /// Both events are replaced with new UnityEvents, so listeners from any earlier showing are
    /// dropped before this round's handlers are attached.
    /// </summary>
    IEnumerator showSaveMeMenu(float introTime)
    {
        yield return new WaitForSeconds(introTime);

        this.processingSaveMe = true;

        //add listeners
        this.saveMeMenu.gameObject.SetActive(true);
        this.saveMeMenu.startUI();

        this.saveMeMenu.onBuyComplete = new UnityEvent();
        this.saveMeMenu.onClose = new UnityEvent();
        this.saveMeMenu.onBuyComplete.AddListener(delegate { this.processingSaveMe = false; generatePlayer(); });
        this.saveMeMenu.onClose.AddListener(delegate
        {
            if (this.processingSaveMe)
            {
                gameOver();
            }
        });


        yield break;
    }

    public void rotateBarrier()
    {
        this.barrierPanel.GetComponent<Animator>().SetBool("Rotate", true);
    }

    public void unRotateBarrier()
    {
        this.barrierPanel.GetComponent<Animator>().SetBool("Rotate", false);
    }

    public void toStartMenu()
    {
        GlobalFunction.showInterstitialAds();
        SceneManager.startMenu();
    }

    public void resetGame()
    {
        GlobalFunction.showInterstitialAds();
        SceneManager.resetCurrentScene();
    }

    /// <summary>
    /// Saves the score through GamePref.updateScore before showing the panel, immediately when
    /// introTime is 0 and after that many seconds otherwise.
    /// </summary>
    void gameOver(float introTime = 0)
    {
        playing = false;
        GamePref.updateScore(score);

        if (introTime == 0)
        {
            this.showGameOverMenu();
        }
        else
        {
            StartCoroutine(showGameOverMenu(introTime));
        }

        return;
    }

    IEnumerator showGameOverMenu(float introTime)
    {
        yield return new WaitForSeconds(introTime);
        showGameOverMenu();
    }

    void showGameOverMenu()
    {
        this.gameOverMenu.setValue(this.score, bestScore, collectedCoin);
        this.gameOverMenu.gameObject.SetActive(true);
    }

    /// <summary>
    /// Returns the first match of the path found under any canvas, in the order FindObjectsOfType
    /// gives them, or null when no canvas has it.
    /// </summary>
    public Transform find(string name)
    {
        var parents = FindObjectsOfType<Canvas>();
        foreach (var parent in parents)
        {
            var child = parent.transform.Find(name);
            if (child != null)
            {
                return child;
            }
        }

        return null;
    }

    /// <summary>
    /// Stops at the first spawner whose superHealth returns true, so each call boosts at most one
    /// spawner.
    /// </summary>
    void stickmanSuperHealth()
    {
        var stickmans = FindObjectsOfType<AutomaticSpawnController>();
        foreach (var ObjectStickman in stickmans)
        {
            if (ObjectStickman.superHealth())
                return;
        }
    }

    /// <summary>
    /// Set before looking up the container, so twoStickman runs only once even when
    /// "TwoAutomaticStickman" is missing.
    /// </summary>
    bool twoStickmaned;

    /// <summary>
    /// Puts two copies of the existing spawner into the container and matches each copy's layout to
    /// one of the container's two original children (the second child sizes the first copy). The
    /// clones are appended after those children, so GetChild(0) and GetChild(1) still return the
    /// placeholders, which are then destroyed. The old spawner component is removed now and its
    /// object after 10 s.
    /// </summary>
    void twoStickman()
    {
        if (this.twoStickmaned)
        {
            return;
        }

        this.twoStickmaned = true;
        var spawnObject = GameObject.Find("TwoAutomaticStickman");
        if (spawnObject == null)
        {
            return;
        }
        var spawn = spawnObject.transform;

        var spawnController = FindObjectOfType<AutomaticSpawnController>();

        var clone = cloneSpawner(spawnController);
        clone.transform.SetParent(spawn);
        var clone2 = Instantiate(clone.transform, clone.transform.parent, false).GetComponent<AutomaticSpawnController>();

        var mover1 = spawn.GetChild(0).GetComponent<RectTransform>();
        var mover2 = spawn.GetChild(1).GetComponent<RectTransform>();

        updateSameSize(mover2, clone.transform);
        updateSameSize(mover1, clone2.transform);
        spawn.name += "[Updated]";
        Destroy(spawnController.gameObject, 10);
        // disactive automatic
        Destroy(spawnController);
        Destroy(mover1.gameObject);
        Destroy(mover2.gameObject);
    }

    /// <summary>
    /// Copies only the first two children and restores their names, because Instantiate renames
    /// copies, and then copies the spawner component onto the new object.
    /// </summary>
    AutomaticSpawnController cloneSpawner(AutomaticSpawnController controller)
    {
        var netController = new GameObject();
        netController.name = controller.name;
        netController.AddComponent<RectTransform>();

        var clone1 = Instantiate(controller.transform.GetChild(0), netController.transform, false);
        var clone2 = Instantiate(controller.transform.GetChild(1), netController.transform, false);

        clone1.name = controller.transform.GetChild(0).name;
        clone2.name = controller.transform.GetChild(1).name;

        return UniGOFunc.CopyComponent<AutomaticSpawnController>(controller, netController.gameObject);
    }

    /// <summary>
    /// Anchors and offsets are copied only when the source has a RectTransform; the world position,
    /// local rotation and scale are always copied.
    /// </summary>
    static void updateSameSize(Transform from, Transform to)
    {
        var f = from.GetComponent<RectTransform>();
        var t = to.GetComponent<RectTransform>();
        if (f != null)
        {
            t.offsetMax = f.offsetMax;

            t.offsetMin = f.offsetMin;
            t.anchorMin = f.anchorMin;
            t.anchorMax = f.anchorMax;
        }


        to.position = from.position;
        to.localRotation = from.localRotation;
        to.localScale = from.localScale;
    }

    public void shareButton()
    {
        GlobalFunction.onePlayerShareScore();
    }
}
