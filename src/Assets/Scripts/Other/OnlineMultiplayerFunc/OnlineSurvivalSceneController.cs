/*
 * Runs the online survival scene. It spawns the player stickman, counts the player's hits, and
 * raises the difficulty of the automatic enemy stickmen at fixed hit counts. Each hit is also sent
 * to the server through OnlineSurvivalCommunicate. Server callbacks come back through the static
 * instance to update the score view, end the game or leave. Start freezes time with timeScale
 * until the start-match countdown ends, then starts the count-up timer from the server's start
 * second. gameOver only acts on its first call and can delay the menu by real seconds.
 */
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class OnlineSurvivalSceneController : MonoBehaviour{

    [System.NonSerialized]
    private int playerScore = 0;
    [System.NonSerialized]
    private int displayPlayerScore = 0;
    private ScoreBarInterface scoreBarDisplay;

    public Transform barrierPanel = null;
    public Transform playerPrefab = null;

    public CountdownScoreViewController scoreView;
    public CountupController countupView;

    [System.NonSerialized]
    public StickmanArcherCharacter player = null;
    [System.NonSerialized]
    public bool playing = false;
    [System.NonSerialized]
    public int collectedCoin = 0;

    public static OnlineSurvivalSceneController instance = null;
    [System.NonSerialized]
    public Transform playingStickman;
    public OnlineSurvivalCommunicate serverCommunicate;
    public StartMatchController startMatch;
    private int[] _rewardSpawnInvoke = null;
    /// <summary>
    /// Built lazily with 51 entries. Entry 0 is -1. Entry 1 is a random int in [11,30). Entry i ≥ 2
    /// falls in [max(entry1+15, (i-1)×30), i×30). Example: if entry1 is 20, entry 2 falls in
    /// [35,60) and entry 3 in [60,90). The largest entry1 is 29, so 44 stays below 60 and every
    /// range is non-empty.
    /// </summary>
    private int[] rewardSpawnInvoke{
        get{
            if(_rewardSpawnInvoke == null){
                _rewardSpawnInvoke = new int[51];
                _rewardSpawnInvoke[0] = -1;
                _rewardSpawnInvoke[1] = Random.Range(11,30);
                for(int i = 2;i < _rewardSpawnInvoke.Length;i++){
                    _rewardSpawnInvoke[i] = Random.Range(Mathf.Max(_rewardSpawnInvoke[1]+15, (i-1)*30), i*30);
                }
            }
            return _rewardSpawnInvoke;
        }
    }
    [System.NonSerialized]
    public bool playerAlive = false;
    public OnlineSurvivalGameOverController gameOverMenu;
    private bool inGameover = false;
    private bool destroyedTwoAutoStickman = false;
    private bool showStartMatch = true;
    /// <summary>
    /// Makes the first player initialization skip the spawn shield.
    /// </summary>
    private bool firstAddShield = true;

    private void Awake(){
        instance = this;
        Application.targetFrameRate = 60;

        // These are static, so they keep their values across scene loads; setting them here undoes
        // the raises made by addScore in an earlier round.
        AutomaticStickmanController.perfectShotCountMin = 3;
        AutomaticStickmanController.perfectShotCountMax = 6;
        AutomaticStickmanController.shootDelay = 4.5f;

        serverCommunicate = OnlineSurvivalCommunicate.instance;
    }

    private void generatePlayer(){
        playerAlive = true;
        playing = true;

        // If a living player already exists, only the flags are reset and no new stickman is
        // created.
        if(player != null && player.archer != null && player.archer.alive) return;

        // Clones the inactive template and places it at the template's sibling index, so it draws
        // in the same order.
        var newPlayer = GameObject.Instantiate(playerPrefab, playerPrefab.parent, false);
        newPlayer.SetSiblingIndex(playerPrefab.GetSiblingIndex());
        var playerUpdater = newPlayer.GetComponentInChildren<StickmanUpdater>(true);
        playerUpdater.stickmanName = WeaponPref.getCurrentActiveWeapon().code;
        var dragConsoler = newPlayer.GetComponentInChildren<DragConsoleController>(true);
        dragConsoler.onDie.AddListener(onPlayerDie);
        playerUpdater.onInitialized.AddListener(()=>{
            // The new stickman replaces the old one. The old player's root, two levels up, is
            // destroyed, along with any dead archers on the StickmanA layer.
            if(this.player != null){
                Destroy(this.player.transform.parent.parent.gameObject);
                foreach(var readyToDestroyArcher in FindObjectsOfType<StickmanArcherController>()){
                    if(!readyToDestroyArcher.alive && readyToDestroyArcher.gameObject.layer == LayerMask.NameToLayer("StickmanA")){
                        Destroy(readyToDestroyArcher.gameObject);
                    }
                }
            }
            this.player = playerUpdater.stickman;
            if(!firstAddShield)StartCoroutine(addShield(playerUpdater.stickman));
            firstAddShield = false;
        });
        newPlayer.gameObject.SetActive(true);
        playingStickman = newPlayer;
    }

    /// <summary>
    /// Applies the 5-second shield four times, separated by about 0.1 scaled seconds plus an
    /// end-of-frame wait.
    /// </summary>
    IEnumerator addShield(StickmanArcherCharacter player){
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


    private void Start(){
        scoreBarDisplay = FindObjectOfType<ScoreBarController>();
        
        scoreBarDisplay.initValue(playerScore);
        playing = true;
        // Invoke runs on scaled time. The barrier turns at 60 s and every 120 s after that, and
        // turns back at 120 s and every 120 s after that, so it stays rotated during the second
        // minute of each two-minute cycle.
        InvokeRepeating("rotateBarrier", 60, 120);
        InvokeRepeating("unRotateBarrier", 120, 120);
        StartCoroutine(_startMatch());
        StartCoroutine(UniGOFunc.endFrameCoroutine(()=>{
            generatePlayer();
        }));
    }

    IEnumerator _startMatch(){
        // Waits for the end of the first frame before freezing time; the countdown callback
        // restores time and then starts the count-up.
        yield return new WaitForEndOfFrame();
        Time.timeScale = 0f;
        startMatch.startCount(()=>{
            Time.timeScale = 1f;
            OnlineSurvivalSceneController.instance.countupView.resetTime(OnlineSurvivalCommunicate.instance.survivalStartInformation.countStartSecond);
        });
    }

    public void addScore(StickmanArcherCharacter hitUpdater){
        // Hits after death or game over are ignored. Each threshold below uses ==, and the score
        // rises by exactly 1 per hit, so each threshold fires once.
        if(!playing)return;

        playerScore++;

        scoreBarDisplay.addScore(1,new Vector2(0,0));

        displayPlayerScore+=hitUpdater.lastHitHeadshot?2:1;
        scoreView.setPlayerScore(displayPlayerScore);
        serverCommunicate.addScore(hitUpdater.lastHitHeadshot);

        if(playerScore == 4){
            // At 4 hits the enemy spawners start moving, and the enemy perfect-shot range narrows
            // to 2–4.
            var spawners = FindObjectsOfType<AutomaticSpawnController>();
            foreach(var s in spawners){
                s.isStickmanMove = true;
            }
        }

        if(playerScore == 7){
            this.barrierPanel.gameObject.SetActive(true);
        }

        if(playerScore == 12){
            // The living player and the hidden template are both made movable, so any stickman
            // cloned later from the template also moves.
            moveStickarcher(player.GetComponentInParent<StickmanUpdater>());
            moveStickarcher(playerPrefab.GetComponentInChildren<StickmanUpdater>(true));
        }

        // Perfect-shot ranges by hit count: 2–4 at 4 hits, 1–3 at 10, 1–2 at 15, exactly 1 at 20.
        // The shoot delay drops to 3.5 s at 10 hits and to 3 s at 30.
        if(playerScore == 4){
            AutomaticStickmanController.perfectShotCountMin = 2;
            AutomaticStickmanController.perfectShotCountMax = 4;
        }
        if(playerScore == 10){
            AutomaticStickmanController.perfectShotCountMin = 1;
            AutomaticStickmanController.perfectShotCountMax = 3;
        }
        if(playerScore == 15){
            AutomaticStickmanController.perfectShotCountMin = 1;
            AutomaticStickmanController.perfectShotCountMax = 2;
        }
        if(playerScore == 20){
            AutomaticStickmanController.perfectShotCountMin = 1;
            AutomaticStickmanController.perfectShotCountMax = 1;
        }

        if(playerScore == 10){
            AutomaticStickmanController.shootDelay = 3.5f;
        }
        if(playerScore == 30){
            AutomaticStickmanController.shootDelay = 3f;
        }

        if(playerScore == 50)
            stickmanSuperHealth();
        if(playerScore == 60)
            stickmanSuperHealth();

        if(playerScore == 20){
            twoStickman();
        }
    }
    public bool hasReward(int score){
        // Entry 0 is -1, so a non-negative score can only match one of the random entries.
        return rewardSpawnInvoke.Contains(score);
    }
    public int getCurrentPlayingScore(){
        return playerScore;
    }
    private void moveStickarcher(StickmanUpdater _stickman){
        // Adds a ping-pong mover at speed 120 between the stickman and the StickmanMovePoint
        // sibling. The point is first moved to the stickman's current x and keeps its own y and z.
        MovableObject newMover = _stickman.gameObject.AddComponent<MovableObject>();
        newMover.speed = 120;
        newMover.loopType = iTween.LoopType.pingPong;
        Transform point = _stickman.transform.parent.Find("StickmanMovePoint");
        point.position = new Vector3(_stickman.transform.position.x,point.position.y,point.position.z);
        newMover.points = point;
        _stickman.onDie.AddListener(()=>{
            newMover.stopMove();
        });
    }

    public void onPlayerDie(){
        // playerAlive is always cleared, but the server is told only on the first death while
        // playing.
        playerAlive = false;
        if(!playing)return;
        playing = false;
        serverCommunicate.playerDead();
    }
    IEnumerator delayCoroutine(System.Action action, float time){
        yield return new WaitForSeconds(time);
        action();
    }
    public void rotateBarrier(){
        barrierPanel.GetComponent<Animator>().SetBool("Rotate", true);
    }
    public void unRotateBarrier(){
        barrierPanel.GetComponent<Animator>().SetBool("Rotate", false);
    }
    public void toStartMenu(){
        SceneManager.startMenu();
    }
    public void resetGame(){
        SceneManager.resetCurrentScene();
    }

    public void gameOver(float addTime = 0){
        if(inGameover)return;
        inGameover = true;

        playing = false;
        countupView.stopCount();
        // A delay of 0 shows the menu at once. Any other delay waits in real seconds, so it also
        // works while timeScale is 0.
        if(addTime == 0){
            showGameOverMenu();
        }else{
            StartCoroutine(showGameOverMenu(addTime));
        }
    }
    IEnumerator showGameOverMenu(float waitTime){
        yield return new WaitForSecondsRealtime(waitTime);
        showGameOverMenu();
    }
    private void showGameOverMenu(){
        gameOverMenu.gameObject.SetActive(true);
    }
    /// <summary>
    /// Searches each Canvas for a descendant path with Transform.Find and returns the first match,
    /// or null if none is found.
    /// </summary>
    public Transform find(string name){
        foreach(var canvs in FindObjectsOfType<Canvas>()){
            var obj = canvs.transform.Find(name);
            if(obj != null){
                return obj;
            }
        }
        return null;
    }

    private void stickmanSuperHealth(){
        // Asks the spawners one by one and stops at the first whose superHealth returns true, so
        // each call boosts at most one spawner.
        foreach(var spawn in FindObjectsOfType<AutomaticSpawnController>().ToList()){
            if(spawn.superHealth()){
                break;
            }
        }
    }
    private void twoStickman(){
        if(destroyedTwoAutoStickman)return;
        // Set before the lookup, so if TwoAutomaticStickman is missing the split is not tried
        // again.
        destroyedTwoAutoStickman = true;
        GameObject twoStickmanObject = GameObject.Find("TwoAutomaticStickman");
        if(twoStickmanObject == null){
            return;
        }
        Transform twoStickmanTransform = twoStickmanObject.transform;
        var autoSpawn = FindObjectOfType<AutomaticSpawnController>();
        // The copy of the spawner goes under TwoAutomaticStickman and is duplicated. SetParent and
        // Instantiate append as last children, so GetChild(0) and GetChild(1) still return the
        // placeholder panels. Copy one takes the target panel's layout and copy two takes the
        // button panel's.
        var autoSpawn1 = cloneSpawner(autoSpawn);
        autoSpawn1.transform.SetParent(twoStickmanTransform);
        var autoSpawn2 = GameObject.Instantiate(autoSpawn1.transform, autoSpawn1.transform.parent, false).GetComponent<AutomaticSpawnController>();
        var autoSpawn1ButtonPanel = twoStickmanTransform.GetChild(0).GetComponent<RectTransform>();
        var autoSpawn1TargetPanel = twoStickmanTransform.GetChild(1).GetComponent<RectTransform>();
        updateSameSize(autoSpawn1TargetPanel, autoSpawn1.transform);
        updateSameSize(autoSpawn1ButtonPanel, autoSpawn2.transform);
        twoStickmanTransform.name = twoStickmanTransform.name + "[Updated]";
        // The original spawner component is removed at once and its GameObject after 10 seconds.
        // The placeholder panels are then destroyed, since the copies have taken their layout.
        Destroy(autoSpawn.gameObject, 10);
        Destroy(autoSpawn);
        Destroy(autoSpawn1ButtonPanel.gameObject);
        Destroy(autoSpawn1TargetPanel.gameObject);
    }
    private AutomaticSpawnController cloneSpawner(AutomaticSpawnController originalSpawner){
        var main = new GameObject();
        main.name = originalSpawner.name;
        main.AddComponent<RectTransform>();
        // Copies the spawner's first two children and resets their names, because Instantiate
        // appends "(Clone)"; the returned spawner is the copy made by UniGOFunc.CopyComponent.
        var originalButtonPanel = GameObject.Instantiate(originalSpawner.transform.GetChild(0), main.transform, false);
        var originalTargetPanel = GameObject.Instantiate(originalSpawner.transform.GetChild(1), main.transform, false);
        originalButtonPanel.name = originalSpawner.transform.GetChild(0).name;
        originalTargetPanel.name = originalSpawner.transform.GetChild(1).name;
        return UniGOFunc.CopyComponent(originalSpawner, main.gameObject);
    }
    private static void updateSameSize(Transform originalTransform, Transform targetTransform){
        var originalRect = originalTransform.GetComponent<RectTransform>();
        var targetRect = targetTransform.GetComponent<RectTransform>();
        // Anchors and offsets are copied only when the source has a RectTransform. Position is
        // copied in world space, while rotation and scale are copied as local values.
        if(originalRect != null){
            targetRect.offsetMax = originalRect.offsetMax;
            targetRect.offsetMin = originalRect.offsetMin;
            targetRect.anchorMin = originalRect.anchorMin;
            targetRect.anchorMax = originalRect.anchorMax;
        }
        targetTransform.position = originalTransform.position;
        targetTransform.localRotation = originalTransform.localRotation;
        targetTransform.localScale = originalTransform.localScale;
    }

    public void shareButton(){
        GlobalFunction.onePlayerShareScore();
    }
    public void backButton(){
        // Sends the exit to the server, unless death or the match finish already set the
        // communicator's destroyed flag, and then leaves the scene.
        OnlineSurvivalCommunicate.instance.playerExit();
        OnlineSceneManager.loadSelectMode();
    }
}
