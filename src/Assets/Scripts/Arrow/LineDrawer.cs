/*
 * Each frame, stretches two child rect lines, one from point1 and one from point2, so that both
 * end at center, working in this object's local space. Until reset is called, center is left where
 * it is. After that, center is pinned to the midpoint of the two points every frame.
 */
using UnityEngine;

public class LineDrawer : MonoBehaviour
{
    public Transform point1;
    public Transform point2;

    public Transform center;

    private RectTransform line1;
    private RectTransform line2;

    private bool initialized;

    // Start is called before the first frame update
    void Start()
    {
        line1 = transform.GetChild(0).GetComponent<RectTransform>();
        line2 = transform.GetChild(1).GetComponent<RectTransform>();
    }

    // Update is called once per frame
    void Update()
    {
        if (initialized)
        {
            center.position = (point1.position + point2.position) / 2;
        }
        
        setLine(line1, point1.position, center.position);
        setLine(line2, point2.position, center.position);
    }

    void setLine(RectTransform line, Vector2 p1, Vector2 p2)
    {
        Vector2 anchor1 = transform.InverseTransformPoint(p1);
        Vector2 anchor2 = transform.InverseTransformPoint(p2);

        var angle = anchor2 - anchor1;

        line.localPosition = anchor1;
        line.localRotation = angle.vector2toQuaternion();

        line.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, angle.magnitude);
    }

    public void reset()
    {
        initialized = true;
    }
}
