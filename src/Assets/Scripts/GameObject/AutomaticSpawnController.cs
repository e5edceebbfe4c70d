/*
 * Spawns stickmen one after another. Each is a clone of the first child, placed at a random spot
 * inside this RectTransform, with its character chosen from the score. spawnStickarcher picks a
 * position that avoids active stickman children, instantiates and activates the clone, and hooks
 * its onDie. On death the hook strips movement tweens, raises onAStickmanDie, increments score and
 * schedules the next spawn two seconds later, so score both counts deaths and drives
 * getAutomaticStickmanSpawnID. With isStickmanMove the clone patrols the StickmanMovePoint path.
 * With forGuide it keeps its template placement and loses its AutomaticStickmanController.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
public class AutomaticSpawnController : MonoBehaviour {
    Transform child;
    Transform stickmanMovePoint;

    [Serializable]
    public class StickmanDieEvent : UnityEvent<StickmanArcherCharacter> { }
    public StickmanDieEvent dieEvent = new StickmanDieEvent();
    public bool isStickmanMove;
    public bool forGuide;

    [NonSerialized]
    public int score;

    public UnityEvent onAStickmanDie = new UnityEvent();
    Transform spawnedStickman;
    Vector3 spawnedStickmanOriginalPosition = Vector3.zero;

    private void Awake() {
        // The first child is the template every spawn clones; superHealth edits it so later clones
        // inherit the change.
        child = transform.GetChild(0);
    }

    void Start() {
        stickmanMovePoint = transform.Find("StickmanMovePoint");
        // A zero-delay Invoke runs the first spawn after Start returns; later spawns reuse the
        // same method name with a 2 s delay.
        Invoke("spawnStickarcher", 0);
    }

    void spawnStickarcher() {

        RectTransform parentRt = GetComponent<RectTransform>(), childRt = child.GetComponent<RectTransform>();
        var randPos = getRandomPosition(parentRt, childRt);

        var stickmans = allStickman(transform);

        int count = 0;
        // Up to ten retries; if every candidate overlaps an active stickman, the last position
        // tried is used anyway.
        while (isOverlap(randPos, childRt, stickmans) && count < 10) {
            count++;
            randPos = getRandomPosition(parentRt, childRt);
        }
        // worldPositionStays false keeps the template's local placement, which is recorded below
        // as the original position.
        var stickarcher = Instantiate(child, transform, false);
        var stickmanUpdater = stickarcher.GetComponentInChildren<StickmanUpdater>(true);
        // choose a stickman from level
        int[] stickmanSpawnID = getAutomaticStickmanSpawnID(score);
        // Cycles through the tier's list by score: score 29 gives {6, -1}, and 29 % 2 = 1 selects
        // -1, which falls through to a random index.
        int stickmanSpawnIndex = stickmanSpawnID[score % stickmanSpawnID.Length];
        if (stickmanSpawnIndex < 0) {
            // Integer Random.Range excludes the upper bound, so any valid index of
            // WeaponPref.propertyList can be chosen.
            stickmanSpawnIndex = UnityEngine.Random.Range(0, WeaponPref.propertyList.Length);
        }
        stickmanUpdater.stickmanName = WeaponPref.propertyList[stickmanSpawnIndex].code;

        stickarcher.gameObject.SetActive(true);
        // Captured before the random move, so setOriginPosition can return the stickman to its
        // template placement.
        spawnedStickmanOriginalPosition = stickarcher.position;
        if (!forGuide) {
            // Subtracting the world-space rect center puts the clone's rect center, not its pivot,
            // on randPos.
            stickarcher.position = (Vector3)randPos - transform.TransformVector(childRt.rect.center);
        } else {
            Destroy(stickarcher.GetComponentInChildren<AutomaticStickmanController>(true));
        }

        // Captures this clone's own transform and updater, so each spawned stickman reports its
        // own death.
        UnityAction onStickmanDie = delegate {
            dieEvent.Invoke(stickmanUpdater.stickman);
            oldStickarcherDie(stickarcher);
        };

        stickmanUpdater.onDie.AddListener(onStickmanDie);

        if (isStickmanMove) {
            var movableObject = stickmanUpdater.gameObject.AddComponent<MovableObject>();
            movableObject.speed = 120;
            movableObject.loopType = iTween.LoopType.pingPong;
            // Only x changes, shifting the patrol path made of this point's children horizontally
            // onto the new stickman while keeping its height.
            stickmanMovePoint.position = new Vector3(stickmanUpdater.transform.position.x, stickmanMovePoint.position.y, stickmanMovePoint.position.z);
            movableObject.points = stickmanMovePoint;
        }
        spawnedStickman = stickarcher;
    }

    /// <summary>
    /// Automatic spawn stickman id for everyt stage
    /// order list for every 5 score level
    /// </summary>
    public int[] getAutomaticStickmanSpawnID(int score) {
        // Bands are inclusive at the top: 0–5, 6–10 and so on up to 46–50; above 50 every spawn is
        // random.
        int[] spawnStickmanIDs;
        if (score <= 5)
            spawnStickmanIDs = new int[] { 0 };
        else if (score <= 10)
            spawnStickmanIDs = new int[] { 3 };
        else if (score <= 15)
            spawnStickmanIDs = new int[] { 4 };
        else if (score <= 20)
            spawnStickmanIDs = new int[] { 2 };
        else if (score <= 25)
            spawnStickmanIDs = new int[] { 1 };
        else if (score <= 30)
            spawnStickmanIDs = new int[] { 6, -1 };
        else if (score <= 35)
            spawnStickmanIDs = new int[] { 8, -1 };
        else if (score <= 40)
            spawnStickmanIDs = new int[] { 9, -1 };
        else if (score <= 45)
            spawnStickmanIDs = new int[] { 7, -1 };
        else if (score <= 50)
            spawnStickmanIDs = new int[] { 5, -1 };
        else
            spawnStickmanIDs = new int[] { -1 }; // random
        return spawnStickmanIDs;
    }

    public void setOriginPosition() {
        if (spawnedStickman == null)
            return;
        spawnedStickman.position = spawnedStickmanOriginalPosition;
    }

    /// <summary>
    /// Collects direct children that carry a StickmanUpdater and are themselves active, so an
    /// inactive child such as the template is skipped.
    /// </summary>
    RectTransform[] allStickman(Transform t) {
        List<RectTransform> stickmans = new List<RectTransform>();
        for (int i = 0; i < gameObject.transform.childCount; i++) {
            var rt = gameObject.transform.GetChild(i).GetComponent<RectTransform>();
            if (rt.GetComponent<StickmanUpdater>() && rt.gameObject.activeSelf)
                stickmans.Add(rt);
        }
        return stickmans.ToArray();
    }

    /// <summary>
    /// Returns each direct child's RectTransform in child order; a child without one yields a null
    /// entry.
    /// </summary>
    public static RectTransform[] getChildrens(Transform parent) {
        RectTransform[] arr = new RectTransform[parent.transform.childCount];
        for (int i = 0; i < parent.transform.childCount; i++) {
            arr[i] = parent.transform.GetChild(i).GetComponent<RectTransform>();
        }
        return arr;
    }

    bool isOverlap(Vector3 point, RectTransform rt, RectTransform[] rtList) {
        foreach (var rTransform in rtList) {
            if (isOverlap(point, rt, rTransform))
                return true;
        }
        return false;
    }

    /// <summary>
    /// Axis-aligned box test in world space. The candidate box is the child's rect corners scaled
    /// by TransformVector and shifted to offset, and the other is rt's rect placed via
    /// TransformPoint. Touching edges count as overlap.
    /// </summary>
    bool isOverlap(Vector3 offset, RectTransform other, RectTransform rt) {

        Vector2 min = offset + other.TransformVector(other.rect.min),
            max = offset + other.TransformVector(other.rect.max);

        Vector2 mins = rt.TransformPoint(rt.rect.min),
            maxs = rt.TransformPoint(rt.rect.max);

        return max.x >= mins.x && min.x <= maxs.x && max.y >= mins.y && min.y <= maxs.y;
    }

    Vector2 getRandomPosition(RectTransform parentRt, RectTransform childRt) {
        // Insets the parent's world rect by half the child's size on each side, so a clone centred
        // on the result stays inside.
        Vector2 min = (Vector2)parentRt.TransformPoint((parentRt.rect.min)) + (Vector2)(parentRt.TransformVector(childRt.rect.size / 2)),
              max = (Vector2)parentRt.TransformPoint((parentRt.rect.max)) - (Vector2)(parentRt.TransformVector(childRt.rect.size / 2));

        Vector2 randomPos = new Vector2(UnityEngine.Random.Range(min.x, max.x), UnityEngine.Random.Range(min.y, max.y));
        return randomPos;
    }

    /// <summary>
    /// Removes the patrol component and any iTween tweens before scoring, then schedules the next
    /// spawn after 2 s.
    /// </summary>
    void oldStickarcherDie(Transform archer) {
        if (archer.GetComponentInChildren<MovableObject>(true) != null) {
            Destroy(archer.GetComponentInChildren<MovableObject>(true));
            foreach (var itween in archer.GetComponentsInChildren<iTween>(true))
                Destroy(itween);
        }
        onAStickmanDie.Invoke();
        score++;
        Invoke("spawnStickarcher", 2);
    }

    public bool superHealth() {
        var stickmanUpdater = child.GetComponentInChildren<StickmanUpdater>(true);
        // Only succeeds while the scale is exactly 1: it raises the scale to 1.5 for all later
        // clones and returns true; otherwise it returns false.
        if (stickmanUpdater.healthScale == 1) {
            stickmanUpdater.healthScale = 1.5f;
            return true;
        }
        return false;
    }

}
