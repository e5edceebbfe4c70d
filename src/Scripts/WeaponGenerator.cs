/*
 * Holds an angle offset and an arrow prefab. castIgnoreTransform returns this object's
 * RectTransform, looked up on first access and cached.
 */
using UnityEngine;

public class WeaponGenerator : MonoBehaviour
{
    public float angleOffset;
    public UnityEngine.RectTransform arrowPrefab;

    private RectTransform _castIgnoreTransform;

    public RectTransform castIgnoreTransform
    {
        get
        {
            if (_castIgnoreTransform == null)
            {
                _castIgnoreTransform = GetComponent<RectTransform>();
            }
            return _castIgnoreTransform;
        }
    }
}
