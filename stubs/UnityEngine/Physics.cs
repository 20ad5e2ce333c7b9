// Stand-in for the Unity engine: plain physics. Rigidbodies fall and move by their velocity; overlapping
// collider boxes send collision and trigger messages. The one collision response is Land's below.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8,
        FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64,
        FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126,
    }

    public class Collider : Component
    {
        internal Collider() { }

        bool isEnabled = true;
        bool isTrigger = false;

        public bool enabled { get => isEnabled; set { isEnabled = value; Engine.UpdateState(this); } }
        internal override bool IsEnabled => isEnabled;
        internal bool trigger => isTrigger;

        public Bounds bounds => WorldBounds(LocalCorners());

        internal virtual IEnumerable<Vector3> LocalCorners() => new[] { Vector3.zero };

        Bounds WorldBounds(IEnumerable<Vector3> local)
        {
            var world = local.Select(p => transform.TransformPoint(p)).ToList();
            if (world.Count == 0) world.Add(transform.position);
            return new Bounds(world.Aggregate(Vector3.Min), world.Aggregate(Vector3.Max));
        }

        internal Rigidbody attachedRigidbody
        {
            get
            {
                for (var t = transform; t != null; t = t.parentT)
                    if (t.go.GetComponent<Rigidbody>() is Rigidbody rb) return rb;
                return null;
            }
        }
    }

    public sealed class BoxCollider : Collider
    {
        internal BoxCollider() { }

        public Vector3 center { get; set; } = Vector3.zero;
        public Vector3 size { get; set; } = Vector3.one;

        internal override IEnumerable<Vector3> LocalCorners()
        {
            Vector3 h = size * 0.5f;
            for (int i = 0; i < 8; i++)
                yield return center + new Vector3((i & 1) == 0 ? -h.x : h.x, (i & 2) == 0 ? -h.y : h.y, (i & 4) == 0 ? -h.z : h.z);
        }
    }

    public sealed class MeshCollider : Collider
    {
        internal MeshCollider() { }

        internal override IEnumerable<Vector3> LocalCorners() => GetComponent<MeshFilter>()?.sharedMesh?.vertices ?? new Vector3[0];
    }

    public sealed class Rigidbody : Component
    {
        internal Rigidbody() { }

        /// <summary>
        /// useGravity and isKinematic are plain private fields with no public property in this
        /// stub, unlike Unity, where scripts can read and set both.
        /// </summary>
        bool useGravity = true;
        bool isKinematic = false;
        [NonSerialized] bool sleeping;

        public Vector3 velocity { get; set; }
        public bool detectCollisions { get; set; } = true;
        public RigidbodyConstraints constraints { get; set; }
        public Vector3 position { get => transform.position; set => transform.position = value; }

        /// <summary>
        /// Nothing here ever sets sleeping to true, so IsSleeping always returns false, whereas
        /// Unity puts resting bodies to sleep.
        /// </summary>
        public void WakeUp() => sleeping = false;
        public bool IsSleeping() => sleeping;

        /// <summary>
        /// Only position changes here: the stub has no angular velocity, so the FreezeRotation
        /// flags have no effect, unlike Unity.
        /// </summary>
        internal void Move(float dt)
        {
            if (isKinematic) return;
            Vector3 v = velocity;
            if (useGravity) v += Physics.gravity * dt;
            if ((constraints & RigidbodyConstraints.FreezePositionX) != 0) v.x = 0;
            if ((constraints & RigidbodyConstraints.FreezePositionY) != 0) v.y = 0;
            if ((constraints & RigidbodyConstraints.FreezePositionZ) != 0) v.z = 0;
            velocity = v;
            transform.position = transform.position + v * dt;
        }
    }

    public sealed class Collision
    {
        internal Collision(Collider other) { collider = other; }
        internal Collider collider { get; }
        public GameObject gameObject => (collider.attachedRigidbody?.gameObject) ?? collider.gameObject;
        public Transform transform => gameObject.transform;
    }

    public static class Physics
    {
        internal static readonly Vector3 DefaultGravity = new Vector3(0, -9.81f, 0);
        public static Vector3 gravity { get; set; } = DefaultGravity;

        static HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();

        internal static void Reset() { gravity = DefaultGravity; contacts.Clear(); }

        static bool Live(Component c) => !c.destroyed && c.go.live && c.go.activeInHierarchy;

        internal static void Step(float dt)
        {
            var bodies = Engine.components.OfType<Rigidbody>().Where(Live).ToList();
            var colliders = Engine.components.OfType<Collider>().Where(c => Live(c) && c.IsEnabled).ToList();
            foreach (var rb in bodies)
            {
                var own = colliders.Where(c => c.attachedRigidbody == rb && !c.trigger).ToList();
                var bottoms = own.Select(c => c.bounds.min.y).ToList();
                rb.Move(dt);
                Land(rb, own, bottoms, colliders);
            }

            var now = new HashSet<(Collider, Collider)>();
            var pairs = new List<(Collider, Collider)>();
            foreach (var rb in bodies.Where(b => b.detectCollisions))
                foreach (var a in colliders.Where(c => c.attachedRigidbody == rb))
                {
                    var ab = a.bounds;
                    foreach (var b in colliders)
                    {
                        if (b.attachedRigidbody == rb || !ab.Intersects(b.bounds)) continue;
                        var key = a.id < b.id ? (a, b) : (b, a);
                        if (now.Add(key)) pairs.Add(key);
                    }
                }

            var before = contacts;
            contacts = now;
            foreach (var (a, b) in pairs)
            {
                bool entering = !before.Contains((a, b));
                // Trigger pairs get only OnTriggerEnter and solid pairs only Enter and Stay;
                // unlike Unity, no OnTriggerStay, OnTriggerExit or OnCollisionExit is ever sent.
                if (a.trigger || b.trigger)
                {
                    if (!entering) continue;
                    Tell(a, "OnTriggerEnter", b);
                    Tell(b, "OnTriggerEnter", a);
                }
                else
                {
                    string message = entering ? "OnCollisionEnter" : "OnCollisionStay";
                    Tell(a, message, new Collision(b));
                    Tell(b, message, new Collision(a));
                }
            }
        }

        // The one response: a body that moved down onto the top of a static, upright collider rests
        // on it, as Unity's solver keeps it from sinking in. (A tilted collider's box is not its surface.)
        static void Land(Rigidbody rb, List<Collider> own, List<float> bottoms, List<Collider> colliders)
        {
            if ((rb.constraints & RigidbodyConstraints.FreezePositionY) != 0) return;
            float lift = 0f;
            for (int i = 0; i < own.Count; i++)
            {
                var a = own[i].bounds;
                foreach (var b in colliders)
                {
                    if (b.trigger || b.attachedRigidbody != null) continue;
                    var r = b.transform.rotation;
                    if (Math.Abs(r.x) > 1e-4f || Math.Abs(r.y) > 1e-4f || Math.Abs(r.z) > 1e-4f) continue;
                    var bb = b.bounds;
                    if (bottoms[i] >= bb.max.y - 1e-4f && a.Intersects(bb)) lift = Math.Max(lift, bb.max.y - a.min.y);
                }
            }
            if (lift > 0f) rb.transform.position = rb.transform.position + new Vector3(0, lift, 0);
        }

        // To the collider's object, and to its rigidbody's object where that differs.
        static void Tell(Collider c, string message, object arg)
        {
            if (!Live(c)) return;
            Engine.SendToObject(c.gameObject, message, arg);
            var rbObject = c.attachedRigidbody?.gameObject;
            if (rbObject != null && rbObject != c.gameObject && Live(rbObject.transform)) Engine.SendToObject(rbObject, message, arg);
        }
    }

    public struct LayerMask
    {
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };

        /// <summary>
        /// Only the built-in layer names are known, so a user-defined layer name gives -1 here,
        /// where Unity returns its index.
        /// </summary>
        public static int NameToLayer(string layerName) => string.IsNullOrEmpty(layerName) ? -1 : Array.IndexOf(names, layerName);
    }
}
