/*
 * In Awake, finds the TeleportController on its parent and keeps it. Its trigger handlers are
 * empty.
 */
using UnityEngine;

public class TeleStation : MonoBehaviour
{
    TeleportController parent;

    void Awake()
    {
        parent = transform.parent.GetComponent<TeleportController>();
    }

    void Start()
    {
        
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        
    }

    private void OnTriggerStay2D(Collider2D collision)
    {

    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        
    }
}
