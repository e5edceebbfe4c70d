/*
 * Turns presses of mouse button 0 inside this RectTransform into events. onTouchDown fires on a
 * press inside, and onClicked fires only when the press started inside and the release is inside
 * too.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class RectTransformTouch : MonoBehaviour
{
    private RectTransform rect;
    public UnityEvent onTouchDown;
    public UnityEvent onClicked;
    bool pressDown = false;
    // Start is called before the first frame update
    void Start()
    {
        rect = GetComponent<RectTransform>();
        if (rect == null)
        {
            // Without a RectTransform the component removes itself.
            Destroy(this);
        }
    }
    // Update is called once per frame
    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            Vector2 point = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            // The world point from the main camera is moved into local space and tested against
            // the rect; the local z value is dropped.
            if (rect.rect.Contains(transform.InverseTransformPoint(point)))
            {
                onTouchDown.Invoke();
                pressDown = true;
            }
        }
        if (Input.GetMouseButtonUp(0) && pressDown)
        {
            Vector2 point = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            if (rect.rect.Contains(transform.InverseTransformPoint(point)))
            {
                onClicked.Invoke();
            }
            pressDown = false;
        }
    }
}
