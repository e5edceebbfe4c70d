/*
 * Destroys its own GameObject whenever destroy is invoked.
 */
using UnityEngine;

public class Destroyer : MonoBehaviour
{
    public void destroy()
    {
        Destroy(this.gameObject);
    }
}
