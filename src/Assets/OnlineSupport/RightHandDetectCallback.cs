/*
 * Fires onRightHand once when the game is set for right-handed play, then removes this component
 * in Awake.
 */
using UnityEngine;
using UnityEngine.Events;

public class RightHandDetectCallback : MonoBehaviour
{
    public UnityEvent onRightHand;

    void Awake()
    {
        if (!GamePref.isLeftHand())
        {
            onRightHand.Invoke();
        }
        Destroy(this);
    }
    /// <summary>
    /// Public wrapper that calls Object.Destroy on the given target.
    /// </summary>
    public void Destroy(Object target)
    {
        Object.Destroy(target);
    }
}
