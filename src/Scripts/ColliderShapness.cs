using UnityEngine;

/// <summary>
/// How sharp a collider is: scales the damage of its hits (StickmanCollisionController)
/// </summary>
public class ColliderShapness : MonoBehaviour
{
	/// <summary>
	/// Defaults to 1 when not set in the inspector.
	/// </summary>
	public float sharpness = 1f;
}
