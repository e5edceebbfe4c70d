/*
 * Awake collects all child objects and stores their joint setup as the aspect "normal". It adds
 * capsule colliders to children named colliderName, makes every pair of collected colliders ignore
 * each other, and shifts hinge limits by each part's rotation. Aspects are named joint snapshots
 * kept in jointAspects and reapplied through JointUtility.applyJoints. The other public methods
 * switch body type, constraints, joint enabling, hinge rebuilding and limit freezing across the
 * collected children.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StickmanStartGenerator : MonoBehaviour
{
    public GameObject[] childs;
    /// <summary>
    /// Shared by flipJointLitmit and updateJointLitmit: once either has run, updateJointLitmit
    /// returns early, so limits are not shifted twice.
    /// </summary>
    private bool jointFlipped;
    private Dictionary<string, JointUtility.StickmanJoint[]> jointAspects = new Dictionary<string, JointUtility.StickmanJoint[]>();
    public Collider2D[] colliders;
    public static string colliderName = "TTTTTTTT";

    private void Awake()
    {
        childs = UniGOFunc.getAllChildren(gameObject);
        addAspect("normal", JointUtility.getAllJoint(childs, colliderName));

        var GameObjects = getAllChildByName(childs, colliderName);
        foreach (var g in GameObjects)
        {
            addCapsuleCollider(g.transform);
        }

        var _colliders = getAllTransformOfComponent(childs, typeof(Collider2D));
        colliders = UniGOFunc.getAllCollider2D(_colliders);
        // This runs after the capsule colliders are added, so they are included in the ignored
        // pairs.
        ignoreAllCollider(colliders);

        updateJointLitmit();
    }

    void Start()
    {
    }

    private Quaternion inverse(Quaternion a, Quaternion b)
    {
        // Returns Inverse(a·b⁻¹)·b, which equals b·a⁻¹·b; when a equals b the result is b.
        var c = a * Quaternion.Inverse(b);
        return Quaternion.Inverse(c) * b;
    }

    public void addAspect(string name, GameObject spawnPrefab)
    {
        // Dictionary.Add throws on a name that is already registered, including "normal".
        jointAspects.Add(name, JointUtility.getAllJoint(UniGOFunc.getAllChildren(spawnPrefab), colliderName));
    }

    public void addAspect(string name, JointUtility.StickmanJoint[] aspect)
    {
        jointAspects.Add(name, aspect);
    }

    public bool applyAspect(string name)
    {
        // An unknown name logs an error and returns false without changing any joint.
        if (!jointAspects.ContainsKey(name))
        {
            Debug.LogError("Wrong Aspect \"" + name + "\" at applyAspect");
            return false;
        }

        JointUtility.applyJoints(gameObject, jointAspects[name]);

        return true;
    }

    public void beStatic(bool beStatic)
    {
        var childs = getAllTransformOfComponent(this.childs, typeof(Rigidbody2D));
        foreach (var child in childs)
        {
            // This affects only children that have a Rigidbody2D, switching them between Static
            // and Dynamic.
            child.GetComponent<Rigidbody2D>().bodyType = beStatic? RigidbodyType2D.Static : RigidbodyType2D.Dynamic;
        }
    }

    public void enableJoints(bool enable)
    {
        var childs = getAllTransformOfComponent(this.childs, typeof(Rigidbody2D));
        foreach (var child in childs)
        {
            var r2d = child.GetComponent<Rigidbody2D>();
            if (r2d!=null)
            {
                // Enabling clears every constraint, including any that were set before; disabling
                // freezes position and rotation.
                if (enable)
                    r2d.constraints = RigidbodyConstraints2D.None;
                else
                    r2d.constraints = RigidbodyConstraints2D.FreezeAll;
            }
            
            // GetComponent returns one joint, so an object with several Joint2D components has
            // only one of them toggled.
            var joint = child.GetComponent<Joint2D>();
            if (joint != null)
            {
                joint.enabled = enable;
            }
        }
    }

    public void resetHingeJoint2D()
    {
        // Each active HingeJoint2D is replaced by a copy. With a negative x scale the limits are
        // negated and swapped, so min -30 and max 60 become min -60 and max 30. Infinite break
        // values are copied as float.MaxValue.
        var joints = transform.GetComponentsInChildren<HingeJoint2D>();
        foreach (var joint in joints)
        {
            var hj = joint.gameObject.AddComponent<HingeJoint2D>();
            hj.enableCollision = joint.enableCollision;
            hj.connectedBody = joint.connectedBody;
            hj.anchor = joint.anchor;
            hj.connectedAnchor = joint.connectedAnchor;
            hj.autoConfigureConnectedAnchor = joint.autoConfigureConnectedAnchor;
            hj.motor = joint.motor;
            hj.useMotor = joint.useMotor;
            if (transform.localScale.x < 0)
            {
                var limit = joint.limits;
                var _min = limit.min;
                var _max = limit.max;
                limit.min = -_max;
                limit.max = -_min;
                joint.limits = limit;
                hj.limits = limit;
            }
            else
                hj.limits = joint.limits;
            hj.useLimits = joint.useLimits;
            hj.breakForce = float.IsInfinity(joint.breakForce) ? float.MaxValue : joint.breakForce;
            hj.breakTorque = float.IsInfinity(joint.breakTorque)? float.MaxValue :joint.breakTorque;
            // Disabling first stops the old joint from acting until the deferred Destroy takes
            // effect.
            joint.enabled = false; Destroy(joint);
        }
    }

    public void freeze()
    {
        var childs = getAllTransformOfComponent(this.childs, typeof(HingeJoint2D));
        foreach (var child in childs)
        {
            var h2d = child.GetComponent<HingeJoint2D>();
            if (h2d != null)
            {
                var limit = h2d.limits;
                // Only the limits are zeroed; useLimits is left as it is.
                limit.min = 0f;
                limit.max = 0f;
                h2d.limits = limit;
            }
        }
    }

    private void flipJointLitmit()
    {    
        var childs = getAllTransformOfComponent(this.childs, typeof(HingeJoint2D));
        foreach (var child in childs)
        {
            var h2d = child.GetComponent<HingeJoint2D>();
            var limit = h2d.limits;
            var _min = limit.min;
            var _max = limit.max;
            limit.min = -_max;
            limit.max = -_min;
            h2d.limits = limit;
        }

        jointFlipped = true;
    }

    private void updateJointLitmit()
    {
        if (jointFlipped)
            return;

        var childs = getAllTransformOfComponent(this.childs, typeof(HingeJoint2D));
        foreach (var child in childs)
        {
            var h2d = child.GetComponent<HingeJoint2D>();
            // Each child with a HingeJoint2D needs a direct child named colliderName with a
            // RectTransform.
            var _centerOfChild = child.transform.Find(colliderName).GetComponent<RectTransform>();
            var limit = h2d.limits;
            // A negative quaternion z maps euler z into the negative range: 350 becomes -10, so
            // limits of -20 and 40 become -30 and 30.
            var _w = getZAngle(_centerOfChild.localRotation.z, _centerOfChild.localRotation.eulerAngles.z);
            limit.min += _w;
            limit.max += _w;
            h2d.limits = limit;
        }
        jointFlipped = true;
    }

    private float getZAngle(float q_z, float e_z)
    {
        if (q_z < 0f)
            return e_z - 360f;
        return e_z;
    }

    private GameObject[] getAllChildByName(GameObject[] objs, string name, bool keepEqual = true)
    {
        var necessaries = new List<GameObject>();

        foreach (var obj in objs)
        {
            // With keepEqual, names must match exactly; without it, a case-insensitive substring
            // match is enough.
            if ((!keepEqual && obj.name.ToLower().Contains(name.ToLower())) ||
                (keepEqual && obj.name.Equals(name)))
                necessaries.Add(obj);
        }

        return necessaries.ToArray();
    }

    private GameObject[] getAllTransformOfComponent(GameObject[] Origins, Type T)
    {
        var needs = new List<GameObject>();
        foreach (var Origin in Origins)
        {
            var com = Origin.GetComponent(T);
            if (com != null)
                needs.Add(Origin);
        }
        return needs.ToArray();
    }

    private void addCapsuleCollider(Transform trans)
    {
        var capsuleCollider = trans.GetComponent<CapsuleCollider2D>();
        // An object that already has a collider other than a capsule is left unchanged; an
        // existing capsule is resized.
        if (capsuleCollider == null)
        {
            if (trans.GetComponent<Collider2D>() != null)
                return;
            capsuleCollider = trans.gameObject.AddComponent<CapsuleCollider2D>();
        }
        var rectT = trans.GetComponent<RectTransform>();
        // The capsule spans width plus height, so a 100×20 rect gives 120×20 and its rounded ends
        // reach half the height past each side.
        var size = new Vector2(rectT.rect.width+ rectT.rect.height, rectT.rect.height);
        capsuleCollider.offset = rectT.rect.center;
        capsuleCollider.direction = CapsuleDirection2D.Horizontal;
        capsuleCollider.size = size;
    }

    private void ignoreAllCollider(Collider2D[] colliders)
    {
        for (int i = 0; i < colliders.Length - 1; i++)
        {
            for (int j = i + 1; j < colliders.Length; j++)
            {
                // Pairs are ignored only when both objects are active at this point.
                if (colliders[i].gameObject.activeInHierarchy && colliders[i].gameObject.activeSelf &&
                    colliders[j].gameObject.activeInHierarchy && colliders[j].gameObject.activeSelf)
                    Physics2D.IgnoreCollision(colliders[i], colliders[j]);
            }
        }
    }
}
