// The plain stand-in of Unity's engine (part Physics2D): bodies, colliders and joints hold their values;
// nothing moves or collides by itself (the host delivers hits with Host.SendCollision / Host.SendTrigger).
// Overlaps and distances are plain, by the colliders' positions.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode2D { Force = 0, Impulse = 1 }
    public enum RigidbodyType2D { Dynamic = 0, Static = 2 }
    public enum RigidbodyConstraints2D { None = 0, FreezeAll = 7 }
    public enum CapsuleDirection2D { Horizontal = 1 }

    public sealed class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }
        public float mass { get; set; } = 1;
        public float gravityScale { get; set; } = 1;
        public RigidbodyType2D bodyType { get; set; }
        public RigidbodyConstraints2D constraints { get; set; }
        public bool simulated { get; set; } = true;
        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            if (bodyType == RigidbodyType2D.Static || mass <= 0) return;
            // Unlike Unity, which applies a force during the next physics step, this changes
            // velocity at once. In Force mode the change is force / mass times a fixed 0.02 s. For
            // example, a force of 10 on a mass of 2 adds 0.1. Unity also ignores forces on
            // kinematic bodies, while here only Static bodies and a mass of zero or less are
            // skipped.
            velocity += force / mass * (mode == ForceMode2D.Impulse ? 1 : 0.02f);
        }
        public void AddRelativeForce(Vector2 relativeForce, ForceMode2D mode = ForceMode2D.Force) => AddForce(transform.rotation * relativeForce, mode);
        /// <summary>
        /// Does nothing in this stub, whereas Unity's AddTorque changes the body's angular
        /// velocity.
        /// </summary>
        public void AddTorque(float torque, ForceMode2D mode = ForceMode2D.Force) { }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }
        public Rigidbody2D attachedRigidbody
        {
            get { for (Transform t = transform; t != null; t = t.parent) { var r = t.GetComponent<Rigidbody2D>(); if (r != null) return r; } return null; }
        }
        internal Vector2 center => transform.TransformPoint(offset);
        // Half the collider's size in world units (plain: its largest extent).
        internal virtual float extent => 0;
        internal Vector2 Size(Vector2 local) { Vector3 s = transform.lossyScale; return new Vector2(Math.Abs(local.x * s.x), Math.Abs(local.y * s.y)); }

        public ColliderDistance2D Distance(Collider2D collider)
        {
            Vector2 a = center, b = collider.center;
            // Measures from centre to centre, so the distance is never negative. Unity measures
            // between the colliders' shapes, gives the closest points on them, and gives a
            // negative distance when they overlap.
            return new ColliderDistance2D { pointA = a, pointB = b, distance = Vector2.Distance(a, b) };
        }
        public bool OverlapPoint(Vector2 point)
        {
            Vector2 d = point - center;
            return this is CircleCollider2D ? d.magnitude <= extent : Math.Abs(d.x) <= Box.x / 2 && Math.Abs(d.y) <= Box.y / 2;
        }
        internal virtual Vector2 Box => new Vector2(extent * 2, extent * 2);
        public int OverlapCollider(ContactFilter2D contactFilter, Collider2D[] results)
        {
            int n = 0;
            foreach (var c in Physics2D.All())
            {
                if (n >= results.Length) break;
                if (c == this || Physics2D.Ignored(this, c)) continue;
                if (contactFilter.useLayerMask && (contactFilter.layerMask.m_Mask & (1 << c.gameObject.layer)) == 0) continue;
                if (Vector2.Distance(center, c.center) <= extent + c.extent) results[n++] = c;
            }
            return n;
        }
    }

    public sealed class BoxCollider2D : Collider2D
    {
        // Unity fits a UI object's box to its rect; here the box is the RectTransform's rect, else 1 x 1.
        internal override Vector2 Box => Size(transform is RectTransform rt ? rt.rect.size : new Vector2(1, 1));
        internal override float extent { get { var b = Box; return Math.Max(b.x, b.y) / 2; } }
    }

    public sealed class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;
        internal override float extent { get { var s = Size(new Vector2(radius, radius)); return Math.Max(s.x, s.y); } }
    }

    public sealed class CapsuleCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = new Vector2(0.5f, 1);
        public CapsuleDirection2D direction { get; set; }
        internal override Vector2 Box => Size(size);
        internal override float extent { get { var b = Box; return Math.Max(b.x, b.y) / 2; } }
    }

    public struct ColliderDistance2D
    {
        public float distance { get; set; }
        public Vector2 pointA { get; set; }
        public Vector2 pointB { get; set; }
    }

    public struct ContactFilter2D
    {
        public LayerMask layerMask;
        public bool useLayerMask;
    }

    public struct ContactPoint2D
    {
        public Vector2 point { get; internal set; }
        public Vector2 normal { get; internal set; }
        public Collider2D collider { get; internal set; }
        public Collider2D otherCollider { get; internal set; }
    }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public GameObject gameObject => collider != null ? collider.gameObject : null;
        public Transform transform => collider != null ? collider.transform : null;
        public Rigidbody2D rigidbody { get; internal set; }
        public ContactPoint2D[] contacts { get; internal set; }
        public Vector2 relativeVelocity { get; internal set; }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
    }

    public class Physics2D
    {
        public static Vector2 gravity { get; set; } = new Vector2(0, -9.81f);
        static readonly List<(Collider2D, Collider2D)> ignored = new List<(Collider2D, Collider2D)>();

        internal static void Reset() { gravity = new Vector2(0, -9.81f); ignored.Clear(); }
        internal static bool Ignored(Collider2D a, Collider2D b) => ignored.Contains((a, b)) || ignored.Contains((b, a));
        // The enabled colliders of active objects.
        internal static IEnumerable<Collider2D> All() => Engine.Find(typeof(Collider2D)).Cast<Collider2D>().Where(c => c.enabled);

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius)
        {
            var r = new List<Collider2D>();
            // A collider counts only when its centre lies within the radius. Unity counts any
            // collider whose shape overlaps the circle.
            foreach (var c in All()) if (Vector2.Distance(point, c.center) <= radius) r.Add(c);
            return r.ToArray();
        }
        // Plain: no ray meets anything.
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance) => new RaycastHit2D[0];
        /// <summary>
        /// Always -1 (every layer) in this stub, whereas Unity reads the mask from the project's
        /// layer collision settings.
        /// </summary>
        public static int GetLayerCollisionMask(int layer) => -1;
        public static void IgnoreCollision(Collider2D collider1, Collider2D collider2) { if (!Ignored(collider1, collider2)) ignored.Add((collider1, collider2)); }
    }

    public struct JointAngleLimits2D
    {
        public float min { get; set; }
        public float max { get; set; }
    }

    public struct JointMotor2D
    {
        public float maxMotorTorque { get; set; }
        public float motorSpeed { get; set; }
    }

    public class Joint2D : Behaviour
    {
        public float breakForce { get; set; } = float.PositiveInfinity;
        public float breakTorque { get; set; } = float.PositiveInfinity;
        public Rigidbody2D connectedBody { get; set; }
        public bool enableCollision { get; set; }
    }

    public class AnchoredJoint2D : Joint2D
    {
        public Vector2 anchor { get; set; }
        public bool autoConfigureConnectedAnchor { get; set; } = true;
        public Vector2 connectedAnchor { get; set; }
    }

    public sealed class DistanceJoint2D : AnchoredJoint2D { }
    public sealed class FixedJoint2D : AnchoredJoint2D
    {
        public float dampingRatio { get; set; }
        public float frequency { get; set; }
    }
    public sealed class FrictionJoint2D : AnchoredJoint2D { }
    public sealed class HingeJoint2D : AnchoredJoint2D
    {
        public JointAngleLimits2D limits { get; set; }
        public JointMotor2D motor { get; set; }
        public bool useLimits { get; set; }
        public bool useMotor { get; set; }
    }
    public sealed class RelativeJoint2D : Joint2D { }
    public sealed class SliderJoint2D : AnchoredJoint2D { }
    public sealed class SpringJoint2D : AnchoredJoint2D { }
    public sealed class TargetJoint2D : Joint2D { }
    public sealed class WheelJoint2D : AnchoredJoint2D { }
}
