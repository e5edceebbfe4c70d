/*
 * Keeps one TeleportContainer per object and, at Start, destroys joints that link outside its own
 * hierarchy. Each frame it then moves toward `from` at fromSpeed units per second. Once within
 * 0.01 of `from` it jumps to `to` and stops moving.
 */
using UnityEngine;

public class TeleportContainer : MonoBehaviour
{
    public TeleStation from;
    public TeleStation to;
    public float fromSpeed;
    public float toTime;
    private bool movingToFrom = true;

    void Awake()
    {
        // Other TeleportContainer components on the same object are destroyed, so one instance
        // drives the movement.
        var containers = transform.GetComponents<TeleportContainer>();
        foreach (var container in containers)
        {
            if (container != this)
                Destroy(container);
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        breakAllJoint(transform);
    }

    // Update is called once per frame
    void Update()
    {
        var deltaTime = Time.deltaTime;
        if (movingToFrom)
        {
            Vector2 distance = from.transform.position - transform.position;
            // The step is capped at fromSpeed·deltaTime: fromSpeed 5 at 0.02 s moves at most 0.1,
            // and a shorter remaining distance is covered in one step. The distance is measured
            // before moving, so the switch happens on the frame after arrival.
            transform.Translate(Vector2.ClampMagnitude(distance, fromSpeed * deltaTime), Space.World);
            if (distance.magnitude <= 0.01f)
                switchStation();
        }
    }

    private void switchStation()
    {
        movingToFrom = false;
        transform.position = to.transform.position;
    }

    public void breakAllJoint(Transform root)
    {
        var joints = root.GetComponentsInChildren<Joint2D>(true);
        foreach (var joint in joints)
        {
            // A joint survives only if its connected body lies inside root. Joints with no
            // connected body, or of a type getConnectedRigidbody returns null for, are destroyed.
            if (!isJointConnectedBodyInTransform(joint, root))
                Destroy(joint);
        }
    }

    public void enableSimulation(Transform root, bool enable)
    {
        foreach (var collider in root.GetComponentsInChildren<Collider2D>(true))
        {
            collider.enabled = enable;
        }
        foreach (var body in root.GetComponentsInChildren<Rigidbody2D>(true))
        {
            body.simulated = enable;
        }
        foreach (var joint in root.GetComponentsInChildren<Joint2D>(true))
        {
            joint.enabled = enable;
        }
    }

    private bool isChildOf(Transform child, Transform root)
    {
        if (child == root)
            return true;
        // Walks up the parent chain, so any depth of nesting counts as inside root.
        for (var parent = child.parent; parent != null; parent = parent.parent)
        {
            if (parent == root)
                return true;
        }
        return false;
    }

    private bool isJointConnectedBodyInTransform(Joint2D joint, Transform root)
    {
        var body = getConnectedRigidbody(joint);
        return body != null && isChildOf(body.transform, root);
    }

    private Rigidbody2D getConnectedRigidbody(Joint2D joint)
    {
        // The joint types listed here report connectedBody; any other Joint2D yields null.
        if (joint is DistanceJoint2D || joint is FixedJoint2D || joint is FrictionJoint2D ||
            joint is HingeJoint2D || joint is RelativeJoint2D || joint is SliderJoint2D ||
            joint is SpringJoint2D || joint is TargetJoint2D || joint is WheelJoint2D)
            return joint.connectedBody;
        return null;
    }
}
