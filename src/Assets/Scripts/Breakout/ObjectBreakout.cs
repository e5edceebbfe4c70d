/*
 * Breaks a UI object apart as soon as it starts. With updatePrefab set, it spawns that prefab
 * under the parent Canvas with the same rotation and visual centre. It throws the copy with a
 * random impulse if it has a Rigidbody2D and removes the original at once. Otherwise the object
 * reparents itself to the Canvas, frees its own Rigidbody2D, and removes itself after destroytime.
 */
using UnityEngine;
using UnityEngine.Events;

public class ObjectBreakout : MonoBehaviour
{
    public float destroytime;
    public Vector2 breakForceMin;
    public Vector2 breakForceMax;

    public RectTransform updatePrefab;
    public UnityEvent onBreakOut = new UnityEvent();

    // Start is called before the first frame update
    void Start()
    {
        if (updatePrefab != null)
        {
            var current = GetComponent<RectTransform>();
            var update = Instantiate(updatePrefab.transform, GetComponentInParent<Canvas>().transform, false).GetComponent<RectTransform>();
            update.rotation = transform.rotation;

            //move newly instantiated image center to currently existing one.
            update.position = current.TransformPoint(current.rect.center) - update.TransformVector(update.rect.center);

            //check does it have rigid body 2d
            var updateRigidBody2D = update.GetComponent<Rigidbody2D>();
            if (updateRigidBody2D != null)
            {
                updateRigidBody2D.constraints = RigidbodyConstraints2D.None;
                updateRigidBody2D.simulated = true;
                // Constraints are cleared and the body is simulated and Dynamic before the
                // impulse, so a frozen or kinematic prefab still flies.
                updateRigidBody2D.bodyType = RigidbodyType2D.Dynamic;
                updateRigidBody2D.AddForce(getForce(), ForceMode2D.Impulse);

                Destroy(update.gameObject, destroytime);
            }
            else
            {
                //does not have
                Destroy(update.gameObject, destroytime);
            }

            Destroy(gameObject);
            onBreakOut.Invoke();
            // Returning here skips the invoke at the end, so onBreakOut fires once in each path.
            return;
        }
        else
        {

            var rigidbody2D = GetComponent<Rigidbody2D>();
            if (rigidbody2D != null)
            {
                transform.SetParent(GetComponentInParent<Canvas>().transform);
                rigidbody2D.constraints = RigidbodyConstraints2D.None;
                rigidbody2D.simulated = true;
                rigidbody2D.bodyType = RigidbodyType2D.Dynamic;
                // Relative force acts in the body's own frame, unlike the world-space AddForce
                // used on the spawned copy.
                rigidbody2D.AddRelativeForce(getForce(), ForceMode2D.Impulse);
            }

            Destroy(gameObject, destroytime);
        }

        onBreakOut.Invoke();
    }

    Vector2 getForce()
    {
        // A negative x scale mirrors the x range: min (2,5) and max (4,9) at t 0.5 give (-3,7)
        // instead of (3,7).
        if (transform.lossyScale.x < 0)
        {
            return Vector2.Lerp(new Vector2(-breakForceMin.x, breakForceMin.y), new Vector2(-breakForceMax.x, breakForceMax.y), Random.Range(0f, 1f));
        }
        else
        {
            return Vector2.Lerp(breakForceMin, breakForceMax, Random.Range(0f, 1f));
        }
    }
}
