/*
 * Runs the aiming tutorial. On enable it stops automatic stickman control, hides every item
 * spawner and shows the guide popup, then watches the player's arrow hits. A hit on anything with
 * a StickmanArcherController in its parents completes the guide through onGuideCompleted, and any
 * other hit shows the popup again. OnDisable undoes this setup, so the two must run in pairs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using med;

public class AimingGuideController : MonoBehaviour
{
    public Popup aimingGuideView;
    public UnityEvent onGuideCompleted;
    DragConsoleController dragConsoleController;
    /// <summary>
    /// Holds the exact delegate added to onArrowHit so that disablePlayerGuide removes that same
    /// instance; the empty default lets removal be called before enablePlayerGuide has run.
    /// </summary>
    private UnityAction<float, ArrowController, Collision2D> onAimFireFailAction = (x, a, coll) => { };
    private ItemSpawnController[] itemSpawnControllers;

    AutomaticSpawnController automaticSpawnController;

    void Awake()
    {

    }

    void OnEnable()
    {
        blockAutomaticStickman();
        enablePlayerGuide();
        itemSpawnControllers = FindObjectsOfType<ItemSpawnController>();
        foreach (var itemSpawnController in itemSpawnControllers)
        {
            itemSpawnController.gameObject.SetActive(false);
        }
        aimingGuideView.show();

    }

    void enablePlayerGuide()
    {

        dragConsoleController = FindObjectOfType<DragConsoleController>();
        dragConsoleController.showGuide = true;
        onAimFireFailAction = (float x, ArrowController a, Collision2D coll) =>
        {
            // Check weather enemy character
            var enemy = coll.collider.GetComponentInParent<StickmanArcherController>() != null;
            // A hit counts as an enemy hit when the struck collider or one of its parents carries
            // a StickmanArcherController.
            if (enemy)
            {
                onGuideCompleted.Invoke();
                // Removing the listener here means later hits neither complete the guide again nor
                // reopen the popup.
                disablePlayerGuide();
            }
            else
            {
                aimingGuideView.show();
            }

        };
        dragConsoleController.archerCharacter.archer.onArrowHit.AddListener(onAimFireFailAction);
    }

    void disablePlayerGuide()
    {
        dragConsoleController.showGuide = false;
        dragConsoleController.archerCharacter.archer.onArrowHit.RemoveListener(onAimFireFailAction);
    }

    void blockAutomaticStickman()
    {
        automaticSpawnController = FindObjectOfType<AutomaticSpawnController>();
        automaticSpawnController.setOriginPosition();

        // Only the automatic controller component is destroyed; its archer stays in the scene and
        // is forced idle, so the enemy stays still as a target.
        var instance = automaticSpawnController.GetComponentInChildren<AutomaticStickmanController>();
        instance.archer.archer.idle();
        StartCoroutine(idleStickman(instance.archer.archer));
        Destroy(instance);

        automaticSpawnController.forGuide = true;
    }

    /// <summary>
    /// Calls idle three times: immediately, then after each 0.1 s wait plus end of frame,
    /// reasserting the idle state over the next few frames.
    /// </summary>
    IEnumerator idleStickman(StickmanArcherController controller)
    {
        controller.idle();
        yield return new WaitForSeconds(0.1f);
        yield return new WaitForEndOfFrame();
        controller.idle();
        yield return new WaitForSeconds(0.1f);
        yield return new WaitForEndOfFrame();
        controller.idle();
    }

    void enableAutomaticStickman()
    {
        automaticSpawnController.forGuide = false;
    }

    void OnDisable()
    {
        enableAutomaticStickman();
        disablePlayerGuide();
        // Hide is called only while the popup is still active in the hierarchy.
        if (aimingGuideView != null && aimingGuideView.gameObject.activeInHierarchy)
        {
            aimingGuideView.hide();
        }
        foreach (var itemSpawnController in itemSpawnControllers)
        {
            // Spawners destroyed while the guide ran compare equal to null in Unity and are
            // skipped.
            if (itemSpawnController != null)
            {
                itemSpawnController.gameObject.SetActive(true);
            }
        }
    }
}
