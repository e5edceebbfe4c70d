/*
 * On Start, moves to the enclosing Canvas, schedules its own destruction after 0.3 s, and hits
 * once every damage receiver overlapped by the circle collider on the child "Physic". Each
 * receiver's onBeHit is invoked with 67 and no arrow.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ExplodeBehavior : MonoBehaviour
{

    // Start is called before the first frame update
    void Start()
    {
        transform.SetParent(GetComponentInParent<Canvas>().transform);
        StartCoroutine(destroy(0.3f));
        calculateExplosion();
    }

    bool calculateExplosion()
    {
        bool _hitSb = false;

        var physic = transform.Find("Physic").GetComponent<CircleCollider2D>();
        Vector2 center = physic.transform.TransformPoint(physic.offset);
        // Only the x lossy scale is applied, so radius 10 under scale 0.5 becomes 5.
        float radius = physic.radius * physic.transform.lossyScale.x;

        var hits = Physics2D.OverlapCircleAll(center, radius);
        {
            // A receiver reached through several overlapping colliders is hit once, because it is
            // recorded here after its first hit.
            var cd = new System.Collections.Generic.List<CharacterDamageReceiver>();
            foreach (var hit in hits)
            {
                var receiver = hit.GetComponentInParent<CharacterDamageReceiver>();
                if (receiver != null && !cd.Contains(receiver))
                {
                    receiver.onBeHit.Invoke(67f, null);
                    _hitSb = true;
                    cd.Add(receiver);
                }
            }
            return _hitSb;
        }
    }

    IEnumerator destroy(float time)
    {
        yield return new WaitForSeconds(time);
        Destroy(this.gameObject);
    }
}
