// Stand-in for the Unity engine's physics: rigidbodies, box-shaped colliders, the physics step with its
// trigger and collision messages, raycasts, overlap tests and layers.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public float mass = 1f;
        public bool useGravity = true;
        public bool isKinematic;

        public Vector3 position { get { return transform.position; } set { transform.position = value; } }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic) return;
            // Forces change velocity at once in this stub; Unity stores them and applies them in
            // the next physics step, so the velocity property would not change until that step
            // runs.
            switch (mode)
            {
                case ForceMode.Force: velocity += force / mass * Time.fixedDeltaTime; break;
                case ForceMode.Acceleration: velocity += force * Time.fixedDeltaTime; break;
                case ForceMode.Impulse: velocity += force / mass; break;
                case ForceMode.VelocityChange: velocity += force; break;
            }
        }

        /// <summary>The push falls off linearly from the centre to the radius; nothing beyond it.</summary>
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier = 0f, ForceMode mode = ForceMode.Force)
        {
            Vector3 origin = explosionPosition - Vector3.up * upwardsModifier;
            Vector3 dir = position - origin;
            float distance = (position - explosionPosition).magnitude;
            if (explosionRadius > 0 && distance > explosionRadius) return;
            float falloff = explosionRadius > 0 ? 1f - distance / explosionRadius : 1f;
            AddForce((dir == Vector3.zero ? Vector3.up : dir.normalized) * explosionForce * falloff, mode);
        }
    }

    /// <summary>
    /// Every collider shape is tested as its world axis-aligned bounds box in this stub, for
    /// push-out, contact messages, raycasts and overlap tests alike; Unity tests the real sphere,
    /// capsule or rotated box.
    /// </summary>
    public abstract class Collider : Component
    {
        bool isEnabled = true;
        public bool isTrigger;

        public bool enabled { get { return isEnabled; } set { isEnabled = value; } }
        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }

        /// <summary>The collider as a world-space box (the rotation is ignored).</summary>
        public Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                Vector3 size = LocalSize();
                size = new Vector3(Mathf.Abs(size.x * s.x), Mathf.Abs(size.y * s.y), Mathf.Abs(size.z * s.z));
                return new Bounds(transform.TransformPoint(LocalCenter()), size);
            }
        }

        internal abstract Vector3 LocalCenter();
        internal abstract Vector3 LocalSize();

        internal bool Live { get { return this && isEnabled && gameObject.activeInHierarchy; } }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        internal override Vector3 LocalCenter() { return center; }
        internal override Vector3 LocalSize() { return size; }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        internal override Vector3 LocalCenter() { return center; }
        /// <summary>
        /// Through bounds the diameter is scaled per axis, so a non-uniform scale gives a stretched
        /// box here, while Unity scales a sphere collider's radius by the largest scale component.
        /// </summary>
        internal override Vector3 LocalSize() { return Vector3.one * radius * 2; }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float height = 2f;
        public int direction = 1;

        internal override Vector3 LocalCenter() { return center; }

        internal override Vector3 LocalSize()
        {
            Vector3 size = Vector3.one * radius * 2;
            size[direction] = Mathf.Max(height, radius * 2);
            return size;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Vector3 normal;
        public float distance;
        public Collider collider;
        public Rigidbody rigidbody { get { return collider ? collider.attachedRigidbody : null; } }
        public Transform transform { get { return rigidbody ? rigidbody.transform : collider ? collider.transform : null; } }
    }

    public struct ContactPoint
    {
        public Vector3 point;
        public Vector3 normal;
    }

    public class Collision
    {
        public Collider collider;
        public Vector3 relativeVelocity;
        public ContactPoint[] contacts;
        public Rigidbody rigidbody { get { return collider.attachedRigidbody; } }
        public GameObject gameObject { get { return rigidbody ? rigidbody.gameObject : collider.gameObject; } }
    }

    public struct LayerMask
    {
        static readonly List<string> names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };
        public int value;

        public static implicit operator int(LayerMask mask) { return mask.value; }
        public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }

        /// <summary>Layers past the built-in ones are set up on first use of their name.</summary>
        public static int NameToLayer(string layerName)
        {
            int index = names.IndexOf(layerName);
            if (index < 0)
            {
                names.Add(layerName);
                index = names.Count - 1;
            }
            return index;
        }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string n in layerNames) mask |= 1 << NameToLayer(n);
            return mask;
        }
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = ~0;
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        const float contactSkin = 0.01f;
        /// <summary>
        /// One fixed friction for every resting contact; Unity takes friction from the colliders'
        /// physic materials.
        /// </summary>
        const float friction = 0.6f;

        static HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();

        internal static void ResetContacts() { contacts.Clear(); }

        static List<Collider> LiveColliders()
        {
            return Object.FindObjectsOfType<Collider>().Where(c => c.enabled).ToList();
        }

        /// <summary>
        /// Moves the bodies by velocity and gravity, pushes them out of solid colliders, then sends the trigger
        /// and collision messages.
        /// </summary>
        internal static void Step()
        {
            float dt = Time.fixedDeltaTime;
            List<Collider> colliders = LiveColliders();
            foreach (Rigidbody rb in Object.FindObjectsOfType<Rigidbody>())
            {
                if (rb.isKinematic) continue;
                if (rb.useGravity) rb.velocity += gravity * dt;
                rb.position += rb.velocity * dt;
                Collider[] own = colliders.Where(c => !c.isTrigger && c.attachedRigidbody == rb).ToArray();
                foreach (Collider mine in own)
                {
                    foreach (Collider other in colliders)
                    {
                        if (other.isTrigger || other.attachedRigidbody == rb || !other.Live || !mine.Live) continue;
                        PushOut(rb, mine.bounds, other.bounds);
                    }
                }
            }

            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    if (!a.Live || !b.Live) continue;
                    Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    // Solid pairs where the only bodies are kinematic still get OnCollision
                    // messages here; Unity sends no collision messages for kinematic against
                    // kinematic or against a collider with no rigidbody, only trigger messages.
                    if ((ra == null && rb == null) || (ra != null && ra == rb)) continue;
                    bool trigger = a.isTrigger || b.isTrigger;
                    Bounds ba = a.bounds;
                    if (!trigger) ba.Expand(contactSkin * 2);
                    if (!Overlap(ba, b.bounds)) continue;
                    now.Add((a, b));
                    Notify(a, b, trigger, contacts.Contains((a, b)) ? "Stay" : "Enter");
                }
            }
            foreach ((Collider, Collider) pair in contacts)
            {
                if (!now.Contains(pair) && pair.Item1.Live && pair.Item2.Live)
                {
                    Notify(pair.Item1, pair.Item2, pair.Item1.isTrigger || pair.Item2.isTrigger, "Exit");
                }
            }
            contacts = now;
        }

        static bool Overlap(Bounds a, Bounds b)
        {
            return a.min.x < b.max.x && a.max.x > b.min.x && a.min.y < b.max.y && a.max.y > b.min.y && a.min.z < b.max.z && a.max.z > b.min.z;
        }

        static void PushOut(Rigidbody rb, Bounds mine, Bounds other)
        {
            if (!Overlap(mine, other)) return;
            float best = float.MaxValue;
            int axis = 0;
            float sign = 1;
            for (int k = 0; k < 3; k++)
            {
                float up = other.max[k] - mine.min[k];
                float down = mine.max[k] - other.min[k];
                if (up < best) { best = up; axis = k; sign = 1; }
                if (down < best) { best = down; axis = k; sign = -1; }
            }
            Vector3 push = Vector3.zero;
            push[axis] = best * sign;
            rb.position += push;
            Vector3 v = rb.velocity;
            if (v[axis] * sign < 0) v[axis] = 0;
            // Resting on top under gravity: plain sliding friction slows the horizontal speed to a stop.
            if (axis == 1 && sign > 0 && rb.useGravity)
            {
                Vector3 slide = new Vector3(v.x, 0, v.z);
                float drop = friction * -gravity.y * Time.fixedDeltaTime;
                slide = slide.magnitude > drop ? slide - slide.normalized * drop : Vector3.zero;
                // With its centre past the top's edge, the body's round bottom slides off outward.
                Vector3 past = mine.center - other.ClosestPoint(mine.center);
                past.y = 0;
                slide += past.normalized * -gravity.y * Time.fixedDeltaTime;
                v = new Vector3(slide.x, v.y, slide.z);
            }
            rb.velocity = v;
        }

        static void Notify(Collider a, Collider b, bool trigger, string phase)
        {
            Deliver(a, b, trigger, phase);
            Deliver(b, a, trigger, phase);
        }

        static void Deliver(Collider self, Collider other, bool trigger, string phase)
        {
            object arg = other;
            if (!trigger)
            {
                Rigidbody ra = self.attachedRigidbody, rb = other.attachedRigidbody;
                Vector3 relative = (rb ? rb.velocity : Vector3.zero) - (ra ? ra.velocity : Vector3.zero);
                Vector3 point = other.bounds.ClosestPoint(self.bounds.center);
                arg = new Collision
                {
                    collider = other,
                    relativeVelocity = relative,
                    contacts = new[] { new ContactPoint { point = point, normal = (self.bounds.center - point).normalized } }
                };
            }
            string message = (trigger ? "OnTrigger" : "OnCollision") + phase;
            Loop.SendToObject(self.gameObject, message, arg);
            Rigidbody body = self.attachedRigidbody;
            if (body && body.gameObject != self.gameObject) Loop.SendToObject(body.gameObject, message, arg);
        }


        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit[] hits = RaycastAll(origin, direction, maxDistance, layerMask).OrderBy(h => h.distance).ToArray();
            hitInfo = hits.Length > 0 ? hits[0] : default(RaycastHit);
            return hits.Length > 0;
        }

        /// <summary>Hits in no set order, as the engine gives them; a collider the ray starts inside is not hit.</summary>
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            var hits = new List<RaycastHit>();
            Vector3 dir = direction.normalized;
            if (dir == Vector3.zero) return hits.ToArray();
            foreach (Collider c in LiveColliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                Bounds b = c.bounds;
                float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity;
                int hitAxis = 0;
                bool miss = false;
                for (int k = 0; k < 3 && !miss; k++)
                {
                    if (Mathf.Abs(dir[k]) < 1e-8f)
                    {
                        if (origin[k] < b.min[k] || origin[k] > b.max[k]) miss = true;
                        continue;
                    }
                    float t1 = (b.min[k] - origin[k]) / dir[k], t2 = (b.max[k] - origin[k]) / dir[k];
                    if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
                    if (t1 > tMin) { tMin = t1; hitAxis = k; }
                    tMax = Mathf.Min(tMax, t2);
                    if (tMin > tMax) miss = true;
                }
                if (miss || tMin < 0 || tMin > maxDistance) continue;
                Vector3 normal = Vector3.zero;
                normal[hitAxis] = -Mathf.Sign(dir[hitAxis]);
                hits.Add(new RaycastHit { point = origin + dir * tMin, normal = normal, distance = tMin, collider = c });
            }
            return hits.ToArray();
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
        {
            return LiveColliders().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0
                && (c.bounds.ClosestPoint(position) - position).sqrMagnitude <= radius * radius).ToArray();
        }
    }
}
