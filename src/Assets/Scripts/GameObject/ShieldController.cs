/*
 * Shows a shield on a stickman for duration seconds. It mirrors itself when the archer is flipped,
 * hides via the Animator one second before the end, and is destroyed at duration.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ShieldController : MonoBehaviour {
    Collider2D col;
    public float duration = 5;
    StickmanArcherCharacter stickmanArcher;
    private void Awake() {
        col = GetComponent<Collider2D>();
    }
    // Use this for initialization
    void Start() {
        stickmanArcher = transform.parent.GetComponent<StickmanArcherCharacter>();
        var scale = stickmanArcher.archer.transform.localScale;
        // A negative x scale means the archer is flipped, so the shield's scale and local x are
        // mirrored to match.
        if (scale.x < 0) {
            transform.localScale = new Vector2(-transform.localScale.x, transform.localScale.y);
            transform.localPosition = new Vector3(-transform.localPosition.x, transform.localPosition.y, transform.localPosition.z);
        }
        // With the default 5 s, the hide animation starts at 4 s and the object is destroyed at 5
        // s.
        StartCoroutine(animHide(duration-1));
        Destroy(gameObject, duration);
    }

    IEnumerator animHide(float duration) {
        yield return new WaitForSeconds(duration);
        var animator = GetComponent<Animator>();
        if (animator != null) {
            animator.SetBool("show", false);
        }
    }
}
