using UnityEngine;

//Using when parent layout is gridlayout and child is flexiblelayout
public class ParentSizeUpdate : MonoBehaviour
{
    RectTransform parent;
    public bool horizontal = true;
    public bool vertical = true;
    // Use this for initialization
    void Start()
    {
        parent = transform.parent.GetComponent<RectTransform>();
    }

    /// <summary>
    /// Resets the parent's size on the chosen axes whenever this rect changes. Changes before Start
    /// runs are ignored, because parent is still null then.
    /// </summary>
    void OnRectTransformDimensionsChange()
    {
        if (parent == null)
        {
            return;
        }
        if (horizontal)
        {
            parent.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 0);
        }
        if (vertical)
        {
            parent.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 0);
        }
    }
}
