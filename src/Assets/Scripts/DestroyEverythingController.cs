/*
 * Destroys any object whose 2D collider enters this trigger or collides with this object.
 */
using UnityEngine;

public class DestroyEverythingController : MonoBehaviour
{
    void Start()
    {
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        Destroy(col.gameObject);
    }

    void OnCollisionEnter2D(Collision2D col)
    {
        Destroy(col.gameObject);
    }
}
