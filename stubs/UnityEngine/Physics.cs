// Part of the Unity engine stand-in: colliders, rigidbodies and the trigger messages. There is no
// solver: bodies move by their velocity, colliders are their world boxes, and a trigger pair is
// two overlapping boxes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode
    {
        Force = 0,
        Impulse = 1
    }

    public enum QueryTriggerInteraction
    {
        Ignore,
        Collide
    }

    public class Collider : Component
    {
        [SerializeField] bool m_Enabled = true;
        [SerializeField] bool m_IsTrigger;

        public bool enabled
        {
            get => m_Enabled;
            set => m_Enabled = value;
        }

        public bool isTrigger
        {
            get => m_IsTrigger;
            set => m_IsTrigger = value;
        }

        // The world box of this collider.
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);

        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();

        public Vector3 ClosestPoint(Vector3 position) => bounds.ClosestPoint(position);

        // World box of a local box under this transform.
        internal Bounds WorldBox(Vector3 center, Vector3 size) =>
            Physics.Box(transform.TransformPoint(center), Vector3.Scale(size * 0.5f, transform.lossyScale), transform.rotation);
    }

    public class BoxCollider : Collider
    {
        [SerializeField] Vector3 m_Center;
        [SerializeField] Vector3 m_Size = Vector3.one;

        public Vector3 center
        {
            get => m_Center;
            set => m_Center = value;
        }

        public Vector3 size
        {
            get => m_Size;
            set => m_Size = value;
        }

        public override Bounds bounds => WorldBox(m_Center, m_Size);
    }

    public class CharacterController : Collider
    {
        // Unity's default capsule (radius 0.5, height 2, centre 1 up) as a box.
        public override Bounds bounds => WorldBox(new Vector3(0f, 1f, 0f), new Vector3(1f, 2f, 1f));

        // Moves the transform; a solid collider then overlapped gets OnControllerColliderHit sent here.
        public void Move(Vector3 motion)
        {
            if (!enabled) return;
            transform.position = transform.position + motion;
            foreach (Collider other in Physics.Colliders())
            {
                if (other.isTrigger || other.gameObject == gameObject || !other.bounds.Intersects(bounds)) continue;
                var hit = new ControllerColliderHit { collider = other, moveDirection = motion.normalized };
                gameObject.SendMessage("OnControllerColliderHit", hit);
            }
        }
    }

    public class ControllerColliderHit
    {
        public Collider collider { get; internal set; }
        public Vector3 moveDirection { get; internal set; }
    }

    public class Rigidbody : Component
    {
        [SerializeField] bool m_IsKinematic;
        [SerializeField] bool m_UseGravity = true;

        public bool isKinematic
        {
            get => m_IsKinematic;
            set => m_IsKinematic = value;
        }

        public bool useGravity
        {
            get => m_UseGravity;
            set => m_UseGravity = value;
        }

        public Vector3 linearVelocity { get; set; }
        public Vector3 angularVelocity { get; set; }

        // A kinematic body takes no force, as in Unity; the mass is Unity's default of 1.
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (m_IsKinematic) return;
            linearVelocity = linearVelocity + force * (mode == ForceMode.Impulse ? 1f : Time.deltaTime);
        }

        /// <summary>
        /// The position is ignored, so no torque is added, unlike Unity, where a force off the
        /// centre of mass also spins the body.
        /// </summary>
        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force) =>
            AddForce(force, mode);

        /// <summary>
        /// Only gravity and velocity are applied each frame: drag, angularVelocity and collisions
        /// with other bodies have no effect, unlike Unity.
        /// </summary>
        internal override void HostUpdate()
        {
            if (m_IsKinematic) return;
            if (m_UseGravity) linearVelocity = linearVelocity + Physics.gravity * Time.deltaTime;
            transform.position = transform.position + linearVelocity * Time.deltaTime;
        }
    }

    public static class Physics
    {
        /// <summary>
        /// Gravity is a fixed read-only value here, whereas Unity's Physics.gravity can be
        /// assigned.
        /// </summary>
        public static Vector3 gravity => new Vector3(0f, -9.81f, 0f);

        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        internal static void Reset() => touching.Clear();

        internal static List<Collider> Colliders()
        {
            var list = new List<Collider>();
            foreach (GameObject go in Host.objects)
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.components)
                {
                    if (c is Collider col && col.enabled && !col.destroyed) list.Add(col);
                }
            }
            return list;
        }

        // The axis-aligned box around a turned box.
        internal static Bounds Box(Vector3 center, Vector3 half, Quaternion r)
        {
            Vector3 ax = r * new Vector3(half.x, 0f, 0f), ay = r * new Vector3(0f, half.y, 0f), az = r * new Vector3(0f, 0f, half.z);
            var extents = new Vector3(Math.Abs(ax.x) + Math.Abs(ay.x) + Math.Abs(az.x),
                Math.Abs(ax.y) + Math.Abs(ay.y) + Math.Abs(az.y), Math.Abs(ax.z) + Math.Abs(ay.z) + Math.Abs(az.z));
            return new Bounds(center, extents * 2f);
        }

        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layerMask,
            QueryTriggerInteraction queryTriggerInteraction)
        {
            // The test uses the axis-aligned box around the turned query box, so a rotated query
            // or collider matches more than Unity's exact shape test would.
            Bounds box = Box(center, halfExtents, orientation);
            var found = new List<Collider>();
            foreach (Collider c in Colliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                if (c.isTrigger && queryTriggerInteraction == QueryTriggerInteraction.Ignore) continue;
                if (c.bounds.Intersects(box)) found.Add(c);
            }
            return found.ToArray();
        }

        // A pair counts when one collider is a trigger and one side moves (a Rigidbody or a controller).
        internal static void StepTriggers()
        {
            List<Collider> all = Colliders();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < all.Count; i++)
            {
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider a = all[i], b = all[j];
                    if (!a.isTrigger && !b.isTrigger) continue;
                    if (a.gameObject == b.gameObject || !(Moves(a) || Moves(b))) continue;
                    if (a.bounds.Intersects(b.bounds)) now.Add((a, b));
                }
            }
            HashSet<(Collider, Collider)> before = touching;
            touching = now;
            foreach (var pair in now)
            {
                if (!before.Contains(pair)) Notify(pair, "OnTriggerEnter");
            }
            foreach (var pair in before)
            {
                if (!now.Contains(pair) && pair.Item1 && pair.Item2 && pair.Item1.enabled && pair.Item2.enabled &&
                    pair.Item1.gameObject.activeInHierarchy && pair.Item2.gameObject.activeInHierarchy)
                    Notify(pair, "OnTriggerExit");
            }
        }

        static bool Moves(Collider c) => c is CharacterController || c.attachedRigidbody is not null;

        static void Notify((Collider a, Collider b) pair, string message)
        {
            pair.a.gameObject.SendMessage(message, pair.b);
            pair.b.gameObject.SendMessage(message, pair.a);
        }
    }
}
