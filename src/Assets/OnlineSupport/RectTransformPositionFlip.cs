/*
 * Mirrors UI elements horizontally on demand. It swaps anchors and pivot across the parent's
 * center, keeps the size, and negates the x offset.
 */
using UnityEngine;

public class RectTransformPositionFlip : MonoBehaviour
{
    public RectTransform[] rectTransforms;
    void Awake()
    {

    }
    public void flipAllRectTransforms()
    {
        foreach (var item in rectTransforms)
        {
            flipPosition(item);
        }
    }
    /// <summary>
    /// Anchor and pivot x map to 1 − x, so a pivot of 0.25 becomes 0.75.
    /// </summary>
    public void flipPosition(RectTransform item)
    {
        var anchorMin = item.anchorMin;
        var anchorMax = item.anchorMax;
        var pivot = item.pivot;
        var anchoredPosition = item.anchoredPosition;
        var rectSize = item.rect.size;
        item.anchorMin = new Vector2(1 - anchorMin.x, anchorMin.y);
        item.anchorMax = new Vector2(1 - anchorMax.x, anchorMax.y);
        item.pivot = new Vector2(1 - pivot.x, pivot.y);
        // Changing anchors changes the computed size, so the saved width and height are applied
        // again.
        item.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, rectSize.x);
        item.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, rectSize.y);
        var parent = item.transform.parent.GetComponent<RectTransform>();
        // With a RectTransform parent, anchoredPosition x is negated. Otherwise the local position
        // x is negated.
        if (parent != null)
        {
            item.anchoredPosition = new Vector2(-anchoredPosition.x, anchoredPosition.y);
        }
        else
        {
            item.transform.localPosition = new Vector3(-item.transform.localPosition.x, item.transform.localPosition.y, item.transform.localPosition.z);
        }
    }
}
