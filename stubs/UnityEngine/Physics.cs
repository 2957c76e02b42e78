// Stands in for the engine's physics, plainly: no forces and no solver. A collider's world bounds come
// from its transform (BoxCollider center/size, CharacterController radius/height, other colliders
// a unit box). OverlapSphere and Raycast test enabled colliders of
// active objects against those bounds. Each frame, overlapping pairs send OnTriggerEnter/Stay/Exit
// to both objects when either is a trigger, and OnCollisionEnter once when neither is and one has a
// Rigidbody. Rigidbody keeps what is set on it; CharacterController.Move moves its transform.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

    [System.Flags]
    public enum RigidbodyConstraints
    {
        None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16,
        FreezeRotationY = 32, FreezeRotationZ = 64, FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
    }

    public struct Bounds
    {
        public Bounds(Vector3 center, Vector3 size) => (this.center, this.size) = (center, size);

        public Vector3 center { get; set; }
        public Vector3 size { get; set; }
        public Vector3 extents => size * 0.5f;
        public Vector3 min => center - extents;
        public Vector3 max => center + extents;

        public bool Contains(Vector3 p)
        {
            Vector3 a = min, b = max;
            return p.x >= a.x && p.x <= b.x && p.y >= a.y && p.y <= b.y && p.z >= a.z && p.z <= b.z;
        }

        public bool Intersects(Bounds o)
        {
            Vector3 a = min, b = max, c = o.min, d = o.max;
            return a.x <= d.x && b.x >= c.x && a.y <= d.y && b.y >= c.y && a.z <= d.z && b.z >= c.z;
        }

        public Vector3 ClosestPoint(Vector3 p)
        {
            Vector3 a = min, b = max;
            return new Vector3(Mathf.Clamp(p.x, a.x, b.x), Mathf.Clamp(p.y, a.y, b.y), Mathf.Clamp(p.z, a.z, b.z));
        }
    }

    public class Collider : Component
    {
        public bool isTrigger;
        public bool enabled = true;

        /// <summary>The Rigidbody on this object or the nearest parent that has one.</summary>
        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.m_Parent)
                {
                    Rigidbody rb = t.gameObject.GetComponent<Rigidbody>();
                    if (rb)
                        return rb;
                }
                return null;
            }
        }

        /// <summary>World bounds; a unit box on the transform unless the collider has a shape.</summary>
        public Bounds bounds => Shape();

        internal virtual Bounds Shape() => Box(Vector3.zero, Vector3.one);

        internal Bounds Box(Vector3 center, Vector3 size)
        {
            Vector3 e = size * 0.5f;
            Vector3 lo = Vector3.one * float.MaxValue, hi = Vector3.one * float.MinValue;
            for (int i = 0; i < 8; i++)
            {
                Vector3 p = transform.TransformPoint(center + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z));
                lo = new Vector3(Mathf.Min(lo.x, p.x), Mathf.Min(lo.y, p.y), Mathf.Min(lo.z, p.z));
                hi = new Vector3(Mathf.Max(hi.x, p.x), Mathf.Max(hi.y, p.y), Mathf.Max(hi.z, p.z));
            }
            return new Bounds((lo + hi) * 0.5f, hi - lo);
        }

        internal bool Live => !m_Destroyed && enabled && gameObject.activeInHierarchy;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal override Bounds Shape() => Box(center, size);
    }

    public class CharacterController : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float height = 2f;

        internal override Bounds Shape()
        {
            Vector3 s = transform.lossyScale;
            float r = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.z));
            float h = Mathf.Max(height * Mathf.Abs(s.y), 2 * r);
            return new Bounds(transform.TransformPoint(center), new Vector3(2 * r, h, 2 * r));
        }

        /// <summary>Moves the transform by motion; nothing blocks it.</summary>
        public void Move(Vector3 motion) => transform.position += motion;
    }

    public class Rigidbody : Component
    {
        public bool useGravity = true;
        public bool isKinematic;
        public Vector3 velocity;
        public RigidbodyConstraints constraints;

        /// <summary>No forces are simulated: kept as it is.</summary>
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
        }

        /// <summary>
        /// This body is empty, as is AddForce's; in Unity both change the motion of a non-kinematic
        /// body according to the mode.
        /// </summary>
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier = 0f, ForceMode mode = ForceMode.Force)
        {
        }
    }

    public class Collision
    {
        internal Collision(Collider other) => collider = other;

        public Collider collider { get; }
        public GameObject gameObject => collider.gameObject;
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = ~0;

        static HashSet<(Collider, Collider)> s_Triggers = new HashSet<(Collider, Collider)>();
        static HashSet<(Collider, Collider)> s_Collisions = new HashSet<(Collider, Collider)>();

        static List<(Collider c, Bounds b)> LiveColliders(int layerMask)
        {
            var list = new List<(Collider, Bounds)>();
            foreach (Component comp in EngineHost.Components())
                if (comp is Collider c && c.Live && (layerMask & (1 << c.gameObject.layer)) != 0)
                    list.Add((c, c.bounds));
            return list;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
        {
            var found = new List<Collider>();
            foreach ((Collider c, Bounds b) in LiveColliders(layerMask))
                if ((b.ClosestPoint(position) - position).sqrMagnitude <= radius * radius)
                    found.Add(c);
            return found.ToArray();
        }

        /// <summary>The nearest collider the ray enters within maxDistance; one holding the origin is not hit.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = default;
            if (direction == Vector3.zero)
                return false;
            Vector3 d = direction.normalized;
            float best = maxDistance;
            bool hit = false;
            foreach ((Collider c, Bounds b) in LiveColliders(layerMask))
            {
                if (!Enter(origin, d, b, out float t) || t > best)
                    continue;
                best = t;
                hit = true;
                hitInfo = new RaycastHit { collider = c, distance = t, point = origin + d * t };
            }
            return hit;
        }

        /// <summary>Slab test: the distance at which a ray from outside enters the box.</summary>
        static bool Enter(Vector3 o, Vector3 d, Bounds b, out float near)
        {
            near = float.NegativeInfinity;
            if (b.Contains(o))
                return false;
            float far = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                float oi = At(o, i), di = At(d, i), lo = At(b.min, i), hi = At(b.max, i);
                if (di == 0f)
                {
                    if (oi < lo || oi > hi)
                        return false;
                    continue;
                }
                float t1 = (lo - oi) / di, t2 = (hi - oi) / di;
                if (t1 > t2)
                    (t1, t2) = (t2, t1);
                near = Mathf.Max(near, t1);
                far = Mathf.Min(far, t2);
            }
            return near >= 0f && near <= far;
        }

        static float At(Vector3 v, int i) => i == 0 ? v.x : i == 1 ? v.y : v.z;

        internal static void Clear()
        {
            s_Triggers.Clear();
            s_Collisions.Clear();
        }

        /// <summary>This frame's trigger and collision messages.</summary>
        internal static void Step()
        {
            List<(Collider c, Bounds b)> live = LiveColliders(AllLayers);
            live.Sort((p, q) => p.b.min.x.CompareTo(q.b.min.x));
            var triggers = new HashSet<(Collider, Collider)>();
            var collisions = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < live.Count; i++)
                for (int j = i + 1; j < live.Count && live[j].b.min.x <= live[i].b.max.x; j++)
                {
                    Collider a = live[i].c, b = live[j].c;
                    if (!live[i].b.Intersects(live[j].b) || a.gameObject == b.gameObject)
                        continue;
                    Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    if (ra != null && ra == rb)
                        continue;
                    (Collider, Collider) key = a.m_Id < b.m_Id ? (a, b) : (b, a);
                    // A trigger pair is reported here even when neither side has a Rigidbody;
                    // Unity sends no trigger messages between two colliders when neither has a
                    // Rigidbody or CharacterController.
                    if (a.isTrigger || b.isTrigger)
                        triggers.Add(key);
                    else if (ra != null || rb != null)
                        collisions.Add(key);
                }
            foreach ((Collider a, Collider b) in triggers)
                SendPair(a, b, s_Triggers.Contains((a, b)) ? "OnTriggerStay" : "OnTriggerEnter", false);
            foreach ((Collider a, Collider b) in s_Triggers)
                if (!triggers.Contains((a, b)))
                    SendPair(a, b, "OnTriggerExit", false);
            // This stub sends only OnCollisionEnter; Unity also sends OnCollisionStay while the
            // contact lasts and OnCollisionExit when it ends.
            foreach ((Collider a, Collider b) in collisions)
                if (!s_Collisions.Contains((a, b)))
                    SendPair(a, b, "OnCollisionEnter", true);
            s_Triggers = triggers;
            s_Collisions = collisions;
        }

        static void SendPair(Collider a, Collider b, string message, bool collision)
        {
            Send(a, b, message, collision);
            Send(b, a, message, collision);
        }

        /// <summary>To the scripts of self's object and of its Rigidbody's object, disabled ones too.</summary>
        static void Send(Collider self, Collider other, string message, bool collision)
        {
            object arg = collision ? new Collision(other) : (object)other;
            GameObject go = self.gameObject;
            Rigidbody rb = self.attachedRigidbody;
            SendTo(go, message, arg);
            if (rb != null && rb.gameObject != go)
                SendTo(rb.gameObject, message, arg);
        }

        static void SendTo(GameObject go, string message, object arg)
        {
            if (!go || !go.activeInHierarchy)
                return;
            foreach (Component c in go.m_Components.ToArray())
                if (c is MonoBehaviour b && !b.m_Destroyed)
                    Messages.Send(b, message, arg);
        }
    }
}
