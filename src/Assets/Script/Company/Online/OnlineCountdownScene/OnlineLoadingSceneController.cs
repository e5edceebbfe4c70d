/*
 * Runs the practice match shown while matchmaking. It spawns the player's stickman, respawns it
 * two seconds after each death, and makes the automatic enemy stickmen harder as the score reaches
 * fixed values. One instance is exposed through a static field. The enemy tuning lives in static
 * fields of AutomaticStickmanController, and Awake resets it because statics keep their values
 * across scene loads. Scoring comes in through addScore and deaths through onPlayerDie; deaths
 * lead back into generatePlayer.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class OnlineLoadingSceneController : MonoBehaviour
{
    public static bool playing;
    public static OnlineLoadingSceneController instance;

    [System.NonSerialized]
    public Transform playingStickman;
    [System.NonSerialized]
    public bool playerAlive;
    [System.NonSerialized]
    public int collectedCoin;

    /// <summary>
    /// Cached result of REWARD_INDEX, built on first read and kept for the life of this object.
    /// </summary>
    int[] rewardIndexs;

    /// <summary>
    /// Lists 51 reward scores. Slot 0 is -1 and slot 1 is random in 11..29. Each later slot i is
    /// random in a window that ends below i*30 and starts at (i-1)*30, or at slot 1 plus 15 if that
    /// is higher. With slot 1 at 20, slot 2 falls in 35..59 and slot 3 in 60..89.
    /// </summary>
    int[] REWARD_INDEX
    {
        get
        {
            if(rewardIndexs == null)
            {
                rewardIndexs = new int[51];
                rewardIndexs[0] = -1;
                rewardIndexs[1] = UnityEngine.Random.Range(11, 30);
                for (int i = 2;i < rewardIndexs.Length;i++)
                {
                    rewardIndexs[i] = UnityEngine.Random.Range(Mathf.Max(rewardIndexs[1] + 15, (i - 1) * 30), i * 30);
                }
            }
            return rewardIndexs;
        }
    }

    public Transform playerPrefab;

    [System.NonSerialized]
    public StickmanArcherCharacter player;

    int savedScore;
    int score;
    bool twoStickmanGenerated;
    bool firstGenerate = true;
    bool needNotShield = true;
    /// <summary>
    /// Resets the enemy tuning statics to their opening values, a 3 to 6 perfect-shot count range
    /// and a 4.5 shoot delay, so a reloaded scene starts again at the easiest stage.
    /// </summary>
    private void Awake()
    {
        instance = this;

        playing = true;

        Application.targetFrameRate = 60;
        savedScore = GamePref.getScore();

        AutomaticStickmanController.perfectShotCountMin = 3;
        AutomaticStickmanController.perfectShotCountMax = 6;

        AutomaticStickmanController.shootDelay = 4.5f;
    }
    void Start()
    {
        StartCoroutine(UniGOFunc.endFrameCoroutine(delegate { generatePlayer(); }));
    }
    /// <summary>
    /// Clones the hidden player prefab beside it and wires the death and initialization callbacks.
    /// It returns early while the current stickman is still alive, so repeated calls cannot stack
    /// players; playerAlive is set to true even on that early return.
    /// </summary>
    void generatePlayer()
    {
        playerAlive = true;
        if(player != null && player.archer != null && player.archer.alive)
        {
            return;
        }
        var playerClone = Instantiate(playerPrefab, playerPrefab.parent, false);
        // Giving the clone the prefab's sibling index puts it in the prefab's place in the draw
        // order.
        playerClone.SetSiblingIndex(playerPrefab.GetSiblingIndex());
        var playerClone_StickmanUpdater = playerClone.GetComponentInChildren<StickmanUpdater>(true);
        playerClone_StickmanUpdater.stickmanName = WeaponPref.getCurrentActiveWeapon().code;
        playerClone.GetComponentInChildren<DragConsoleController>(true).onDie.AddListener(onPlayerDie);
        // The old player is only replaced once the new stickman has finished initializing. At that
        // point its root, two levels up, is destroyed along with every dead archer on the
        // StickmanA layer.
        playerClone_StickmanUpdater.onInitialized.AddListener(delegate
        {
            if (player != null)
            {
                Destroy(player.transform.parent.parent.gameObject);
                foreach (var a in FindObjectsOfType<StickmanArcherController>())
                {
                    if (!a.alive && a.gameObject.layer == LayerMask.NameToLayer("StickmanA"))
                    {
                        Destroy(a.gameObject);
                    }
                }
            }
            player = playerClone_StickmanUpdater.stickman;
            // needNotShield starts true, so the first spawn gets no shield and every respawn after
            // it does.
            if (!needNotShield)
            {
                StartCoroutine(addShield(playerClone_StickmanUpdater.stickman));
            }

            needNotShield = false;
        });
        // The clone is activated only after both listeners are attached to it.
        playerClone.gameObject.SetActive(true);

        playingStickman = playerClone;
    }

    public void playerArrowHit(float percentDamage, ArrowController shootArrow, Collision2D col)
    {
        if (this.gameObject == null || !this.gameObject.activeInHierarchy)
            return;
        // A hit on anything under a StickmanArcherCharacter turns playing back on, which lets
        // addScore count again.
        if (col.collider.GetComponentInParent<StickmanArcherCharacter>() != null)
        {
            playing = true;
        }
    }

    /// <summary>
    /// Applies the same shield call four times, each about 0.1 seconds plus an end-of-frame wait
    /// after the one before.
    /// </summary>
    IEnumerator addShield(StickmanArcherCharacter player)
    {
        player.addShield(true, 5f);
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

    /// <summary>
    /// Stages are keyed to exact score values, so a step that jumps over a value skips that stage;
    /// going from 9 to 11 with numScore 2 misses 10. At 4, enemies start moving and the
    /// perfect-shot range drops to 2..4. At 10 the range is 1..3 and the delay 3.5. At 12 the
    /// player's stickman and the prefab start moving. At 15 the range is 1..2, and at 20 it is
    /// exactly 1 and a second spawner is added. At 30 the delay is 3, and at 50 and 60 one spawner
    /// gets super health.
    /// </summary>
    public void addScore(int numScore)
    {
        if (!playing)
            return;
        score += numScore;

        if (score == 4)
        {
            foreach (var a in FindObjectsOfType<AutomaticSpawnController>())
            {
                a.isStickmanMove = true;
            }
        }

        if (score == 12)
        {
            moveStickarcher(player.GetComponentInParent<StickmanUpdater>());
            // The prefab gets the same component, so respawns cloned from it carry the movement
            // too.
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

        if(score == 50)
        {
            stickmanSuperHealth();
        }

        if(score == 60)
        {
            stickmanSuperHealth();
        }

        if (score == 20)
        {
            twoStickman();
            return;
        }
    }

    public bool hasReward(int index)
    {
        // Only scores listed in REWARD_INDEX match; 0 never does, since slot 0 holds -1 and every
        // other slot is at least 11.
        return REWARD_INDEX.Contains(index);
    }

    public int getCurrentPlayingScore()
    {
        return score;
    }

    /// <summary>
    /// Adds a ping-pong MovableObject at speed 120 that targets the sibling StickmanMovePoint. The
    /// point is first moved to the stickman's x, so only its y and z differ. Movement stops when
    /// the stickman dies.
    /// </summary>
    void moveStickarcher(StickmanUpdater stickman)
    {
        var script = stickman.gameObject.AddComponent<MovableObject>();
        script.speed = 120;
        script.loopType = iTween.LoopType.pingPong;
        var move = stickman.transform.parent.Find("StickmanMovePoint");
        move.position = new Vector3(stickman.transform.position.x, move.position.y, move.position.z);
        script.points = move;
        stickman.onDie.AddListener(delegate
        {
            script.stopMove();
        });
    }

    public void onPlayerDie()
    {
        playerAlive = false;

        // Respawns after 2 seconds; generatePlayer then removes the dead body once the new
        // stickman initializes.
        StartCoroutine(delayCoroutine(delegate
        {
            generatePlayer();
        }, 2f));
    }

    IEnumerator delayCoroutine(System.Action initializationCompleted, float after)
    {
        yield return new WaitForSeconds(after);
        initializationCompleted();
    }

    public void toStartMenu()
    {
        SceneManager.startMenu();
    }

    public void resetGame()
    {
        SceneManager.resetCurrentScene();
    }

    public Transform find(string name)
    {
        // Returns the first match found under any canvas, searching each canvas's children by name
        // or path, or null if no canvas has it.
        foreach (Canvas canvas in FindObjectsOfType<Canvas>())
        {
            var result = canvas.transform.Find(name);
            if (result != null)
            {
                return result;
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
        foreach (var a in FindObjectsOfType<AutomaticSpawnController>())
        {
            if (a.superHealth())
            {
                break;
            }
        }
    }

    /// <summary>
    /// Replaces the single enemy spawner with two copies placed on the two placeholder children of
    /// TwoAutomaticStickman. The flag is set before anything else, so this runs at most once.
    /// </summary>
    void twoStickman()
    {
        if (twoStickmanGenerated)
            return;
        twoStickmanGenerated = true;
        var parent = GameObject.Find("TwoAutomaticStickman").transform;
        if (parent == null)
            return;
        var original = FindObjectOfType<AutomaticSpawnController>();

        var secondClone = cloneSpawner(original);
        // Reparenting appends the clone after the placeholders, so children 0 and 1 below still
        // refer to the placeholders.
        secondClone.transform.SetParent(parent);

        var thirdClone = Instantiate(secondClone.transform, secondClone.transform.parent, false).GetComponent<AutomaticSpawnController>();

        var spawnPoint1 = parent.GetChild(0).GetComponent<RectTransform>();
        var spawnPoint2 = parent.GetChild(1).GetComponent<RectTransform>();
        // Child 1 sets the second copy's layout and child 0 sets the third copy's.
        updateSameSize(spawnPoint2, secondClone.transform);
        updateSameSize(spawnPoint1, thirdClone.transform);

        parent.name = parent.name + "[Updated]";
        // The spawner component is removed at once while its object stays for 10 seconds. The
        // placeholders are no longer needed once their layout has been copied.
        Destroy(original.gameObject, 10f);
        Destroy(original);
        Destroy(spawnPoint1.gameObject);
        Destroy(spawnPoint2.gameObject);
    }

    /// <summary>
    /// Builds a bare copy of a spawner: a new RectTransform object holding copies of the original's
    /// first two children, renamed back because Instantiate appends a (Clone) suffix. The spawner
    /// component is then copied on through UniGOFunc.CopyComponent.
    /// </summary>
    AutomaticSpawnController cloneSpawner(AutomaticSpawnController original)
    {
        var newGO = new GameObject();
        newGO.name = original.name;

        newGO.AddComponent<RectTransform>();
        var newGO_SpawningPoint = Instantiate(original.transform.GetChild(0), newGO.transform, false);
        var newGO_StickmanMovePoint = Instantiate(original.transform.GetChild(1), newGO.transform, false);

        newGO_SpawningPoint.name = original.transform.GetChild(0).name;
        newGO_StickmanMovePoint.name = original.transform.GetChild(1).name;

        return UniGOFunc.CopyComponent(original, newGO.gameObject);
    }

    /// <summary>
    /// Copies anchors and offsets only when the target has a RectTransform; position, local
    /// rotation and local scale are copied in every case.
    /// </summary>
    static void updateSameSize(Transform target, Transform resultDoesntExists)
    {
        var target_rect = target.GetComponent<RectTransform>();
        var resultDoesntExists_rect = resultDoesntExists.GetComponent<RectTransform>();
        if (target_rect != null)
        {
            resultDoesntExists_rect.offsetMax = target_rect.offsetMax;
            resultDoesntExists_rect.offsetMin = target_rect.offsetMin;
            resultDoesntExists_rect.anchorMin = target_rect.anchorMin;
            resultDoesntExists_rect.anchorMax = target_rect.anchorMax;
        }
        resultDoesntExists.position = target.position;
        resultDoesntExists.localRotation = target.localRotation;
        resultDoesntExists.localScale = target.localScale;
    }

    public void shareButton()
    {
        GlobalFunction.onePlayerShareScore();
    }

    public void backButton()
    {
        // Cancels the running matchmaking before leaving the scene.
        FindObjectOfType<OnlineLoadingCommunicate>()._cancelFind();
        OnlineSceneManager.loadSelectMode();
    }
}
