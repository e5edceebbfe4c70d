/*
 * Runs the super damage item tutorial. On enable it takes over the automatic spawner, hides all
 * item spawners, shows the guide view and listens to the drag console's onShootable event. That
 * event completes the guide only after the guide view has been deactivated elsewhere, so the
 * player must close the view and then reach a shootable state. OnDisable removes the listener,
 * restores automatic spawning and reactivates the spawners that still exist.
 */
using UnityEngine;
using UnityEngine.Events;
using med;

public class SuperDamageGuideController : MonoBehaviour
{
    public RectTransformTouch closeTouch;
    public Transform superDamageGuideView;
    public UnityEvent onGuideCompleted;
    private ItemSpawnController[] itemSpawnControllers;
    private DragConsoleController dragConsoleController;
    /// <summary>
    /// Stored in a field so that OnDisable removes the same delegate that OnEnable added.
    /// </summary>
    UnityAction<float, float, Vector3> checkGuideAction =
    (x, y, p) =>
    {
    };

    private void Start()
    {
    }

    void OnEnable()
    {
        blockAutomaticStickman();
        itemSpawnControllers = FindObjectsOfType<ItemSpawnController>();
        foreach (var itemSpawnController in itemSpawnControllers)
        {
            itemSpawnController.gameObject.SetActive(false);
        }
        dragConsoleController = FindObjectOfType<DragConsoleController>();
        checkGuideAction = (x, y, p) =>
         {
             // Shootable events are ignored while the view is still showing.
             if (superDamageGuideView.gameObject.activeInHierarchy == false)
             {
                 onGuideCompleted.Invoke();
             }
         };
        dragConsoleController.onShootable.AddListener(checkGuideAction);
        superDamageGuideView.gameObject.SetActive(true);


    }

    AutomaticSpawnController automaticSpawnController;

    void blockAutomaticStickman()
    {
        automaticSpawnController = FindObjectOfType<AutomaticSpawnController>();
        automaticSpawnController.setOriginPosition();
        var instance = automaticSpawnController.GetComponentInChildren<AutomaticStickmanController>();
        Destroy(instance);

        automaticSpawnController.forGuide = true;
    }

    void enableAutomaticStickman()
    {
        automaticSpawnController.forGuide = false;
    }

    void OnDisable()
    {
        dragConsoleController.onShootable.RemoveListener(checkGuideAction);
        enableAutomaticStickman();
        foreach (var itemSpawnController in itemSpawnControllers)
        {
            if (itemSpawnController != null)
            {
                itemSpawnController.gameObject.SetActive(true);
            }
        }
    }
}
