/*
 * Runs the bomb tutorial. On enable it takes over the automatic spawner, hides all item spawners,
 * shows the guide view and creates a bomb on the top-sorted canvas above the player's archer. When
 * that bomb explodes, the guide reports completion and hides its view. OnDisable hands control
 * back to automatic spawning and reactivates the spawners that still exist.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Linq;

public class BoomGuideController : MonoBehaviour
{
    public BoomController boomPrefab;
    public Transform boomGuideView;
    public UnityEvent onGuideCompleted;
    private ItemSpawnController[] itemSpawnControllers;

    // Start is called before the first frame update
    void Start()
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
        boomGuideView.gameObject.SetActive(true);
        var dragConsoleController = FindObjectOfType<DragConsoleController>();
        var canvases = FindObjectsOfType<Canvas>();
        // Picks the canvas with the highest sortingOrder; with orders 0, 5 and 5, the last of the
        // two 5s in the sorted sequence is taken.
        var current = canvases.OrderBy(x => x.sortingOrder).LastOrDefault();
        var canvasTransform = current.transform;
        var instance = Instantiate(boomPrefab, canvasTransform);
        // As the first sibling it is drawn behind the canvas's other children.
        instance.transform.SetAsFirstSibling();
        instance.onExplode.AddListener(() =>
        {
            onGuideCompleted.Invoke();
            boomGuideView.gameObject.SetActive(false);
        });
        // Keeps the archer's x and z but takes y from the world height of the canvas rect's top
        // edge, so the bomb starts at the top of the screen above the archer.
        instance.transform.position = new Vector3(dragConsoleController.archerCharacter.transform.position.x, canvasTransform.TransformPoint(canvasTransform.GetComponent<RectTransform>().rect.max).y, dragConsoleController.archerCharacter.transform.position.z);
    }

    AutomaticSpawnController automaticSpawnController;

    void blockAutomaticStickman()
    {
        automaticSpawnController = FindObjectOfType<AutomaticSpawnController>();
        automaticSpawnController.setOriginPosition();
        var instance = automaticSpawnController.GetComponentInChildren<AutomaticStickmanController>();
        // Only the automatic controller component is removed; forGuide stays true until OnDisable
        // clears it.
        Destroy(instance);

        automaticSpawnController.forGuide = true;
    }

    void enableAutomaticStickman()
    {
        automaticSpawnController.forGuide = false;
    }

    void OnDisable()
    {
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
