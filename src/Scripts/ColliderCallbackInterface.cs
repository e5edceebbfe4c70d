using UnityEngine;

/// <summary>
/// Base of the components that pass on an object's collider messages as events
/// </summary>
public abstract class ColliderCallbackInterface : MonoBehaviour
{
}
