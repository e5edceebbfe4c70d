/*
 * Drives a stickman through a child Rigidbody2D. walk and stopWalk set the body's horizontal
 * velocity and the walking animation. Update copies the body's position onto the stickman's
 * StickmanUpdater while the archer is alive and active.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StickmanMover : MonoBehaviour {

    private Rigidbody2D rgd;
    public Transform stickman;
    StickmanUpdater stickmanUpdater;
    bool isWalk;

    private void Awake() {
        rgd = GetComponentInChildren<Rigidbody2D>();
        // Requires stickman to be assigned before Awake; resetPosition then snaps the body onto
        // the stickman.
        setMovable(stickman);
    }

    void setMovable(Transform movableTransform) {
        stickman = movableTransform;
        stickmanUpdater = movableTransform.GetComponentInChildren<StickmanUpdater>();
        resetPosition();
    }

    public void resetPosition() {
        if (stickmanUpdater == null)
            return;
        rgd.transform.position = stickmanUpdater.transform.position;
    }

    public void walk(float speed) {
        isWalk = true;
        rgd.velocity = new Vector2(speed, 0);
        // Zero speed counts as walking forward.
        if (speed >= 0)
            stickmanUpdater.stickman.archer.walkToWard();
        else
            stickmanUpdater.stickman.archer.walkBackWard();
    }

    public void stopWalk() {
        isWalk = false;
        rgd.velocity = new Vector2(0, 0);
        stickmanUpdater.stickman.archer.walkStop();
    }

    void Update() {
        // Once the archer dies or is deactivated, the stickman stops following the body.
        if (stickmanUpdater != null && stickmanUpdater.stickman != null && stickmanUpdater.stickman.archer.alive && stickmanUpdater.gameObject.activeInHierarchy)
            stickmanUpdater.transform.position = rgd.transform.position;
    }

    /// <summary>
    /// Moves this transform by speed times the time since the previous frame, once per frame, until
    /// the coroutine is stopped.
    /// </summary>
    IEnumerator moveBy(float speed) {
        float playerT = Time.time;
        float delta = 0f;
        float distance = 0f;
        while (true) {
            yield return null;
            delta = Time.time - playerT;
            distance = speed * delta;
            transform.Translate(new Vector3(distance, 0));
            playerT = Time.time;
        }
    }
}
