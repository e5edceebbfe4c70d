/*
 * When beMirror is called, waits a frame, then removes the arrow and Animator, moves to the Canvas
 * on layer 5, and launches its Rigidbody2D with a reflected velocity. It destroys the GameObject
 * after the arrow's destroyDelay and removes this component.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TennisMirror : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
    }

    public void beMirror(float force, ArrowController arrow, Collision2D collision)
    {
        StartCoroutine(beMirror(0f, force, arrow, collision));
    }

    IEnumerator beMirror(float delayTime,float force, ArrowController arrow, Collision2D collision)
    {
        yield return null;
        yield return new WaitForSeconds(delayTime);

        Destroy(gameObject, arrow.destroyDelay);
        // destroyDelay is read on the line above, before the arrow component is destroyed.
        Destroy(arrow);
        Destroy(GetComponent<Animator>());

        transform.SetParent(GetComponentInParent<Canvas>().transform);
        transform.gameObject.layer = 5;

        var rgb = GetComponent<Rigidbody2D>();
        // The relative velocity is scaled by 0.07 times gravityScale, then reflected about the
        // contact normal with its x and y swapped.
        rgb.velocity = Vector2.Reflect(collision.relativeVelocity * 0.07f * rgb.gravityScale, new Vector2(collision.contacts[0].normal.y, collision.contacts[0].normal.x));
        rgb.simulated = true;
        Destroy(this);
    }

}
