using UnityEngine;

/// <summary>
/// Holds an integer identifier set on the object.
/// </summary>
public class WeaponIdentifier : MonoBehaviour
{
    public int identifier;
}
