/*
 * Completes the play button tutorial on the first touch-down on its guide button, and shows the
 * guide view while enabled.
 */
using UnityEngine;
using UnityEngine.Events;

public class PlayButtonGuideController : MonoBehaviour
{
    public RectTransformTouch playTouchGuideButton;
    public Transform playTouchGuideView;
    public UnityEvent onGuideCompleted;
    UnityAction completeTouchAction = () =>
    {
    };

    // Start is called before the first frame update
    void Start()
    {

    }

    void OnEnable()
    {
        // The action unsubscribes itself after invoking onGuideCompleted, so one enable completes
        // only once. Keeping it in a field lets OnDisable remove the same delegate.
        completeTouchAction = () =>
        {
            onGuideCompleted.Invoke();
            playTouchGuideButton.onTouchDown.RemoveListener(completeTouchAction);
        };
        playTouchGuideButton.onTouchDown.AddListener(completeTouchAction);
        playTouchGuideView.gameObject.SetActive(true);
    }
    void OnDisable()
    {
        playTouchGuideButton.onTouchDown.RemoveListener(completeTouchAction);
    }
}
