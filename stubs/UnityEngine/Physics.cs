// Stand-in for UnityEngine's Physics: colliders as world-space boxes, raycasts, and per-step trigger/collision messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }
    public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }
    [Flags] public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point, normal;
        public float distance;
        public Rigidbody rigidbody => collider != null ? collider.attachedRigidbody : null;
        public Transform transform => rigidbody != null ? rigidbody.transform : collider != null ? collider.transform : null;
    }

    /// <summary>
    /// Only the other collider and its rigidbody are carried here. Unity's Collision also gives
    /// contact points, impulse and relative velocity, so code that reads those cannot run against
    /// this stub.
    /// </summary>
    public class Collision
    {
        public Collider collider { get; internal set; }
        public Rigidbody rigidbody { get; internal set; }
        public GameObject gameObject => rigidbody != null ? rigidbody.gameObject : collider.gameObject;
        public Transform transform => rigidbody != null ? rigidbody.transform : collider.transform;
    }

    public class ControllerColliderHit
    {
        public CharacterController controller { get; internal set; }
        public Collider collider { get; internal set; }
        public Vector3 normal { get; internal set; }
        public Vector3 moveDirection { get; internal set; }
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
        public Rigidbody rigidbody => collider.attachedRigidbody;
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2, DefaultRaycastLayers = ~IgnoreRaycastLayer, AllLayers = -1;
        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
        public static bool queriesHitTriggers = true;
        internal const float Eps = 1e-3f, ContactOffset = 0.01f;
        static Dictionary<(int, int, bool), Contact> contacts = new Dictionary<(int, int, bool), Contact>();
        sealed class Contact { public Collider a, b; public bool trigger; }


        internal static void ResetState()
        {
            gravity = new Vector3(0f, -9.81f, 0f);
            queriesHitTriggers = true;
            contacts.Clear();
            anyNoDetect = false;
            registry.Clear();
            Array.Clear(ignoredLayers, 0, 32);
        }

        // The project's layer collision matrix: layers set apart never collide or trigger each other.
        static readonly int[] ignoredLayers = new int[32];
        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            if (ignore) { ignoredLayers[layer1] |= 1 << layer2; ignoredLayers[layer2] |= 1 << layer1; }
            else { ignoredLayers[layer1] &= ~(1 << layer2); ignoredLayers[layer2] &= ~(1 << layer1); }
        }
        internal static bool Ignored(int layer, Collider c) => (ignoredLayers[layer] & 1 << c.gameObject.layer) != 0;

        // Every collider made (prefabs and copies included); Live() filters it, which is cheaper than a scene search.
        internal static readonly List<Collider> registry = new List<Collider>();
        internal static bool anyNoDetect;

        // Enabled colliders on active scene objects whose rigidbody (if any) detects collisions.
        internal static List<Collider> Live()
        {
            registry.RemoveAll(c => c.destroyed);
            var list = new List<Collider>();
            foreach (var c in registry)
            {
                if (!c.enabled || !c.gameObject.InScene || !c.gameObject.activeInHierarchy) continue;
                if (anyNoDetect) { var rb = c.attachedRigidbody; if (rb != null && !rb.detectCollisions) continue; }
                list.Add(c);
            }
            return list;
        }


        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Raycast(origin, direction, out _, maxDistance, layerMask, queryTriggerInteraction);

        /// <summary>
        /// Each collider is tested as its axis-aligned world box, not as its real shape as in
        /// Unity. Spheres, capsules and rotated boxes are therefore hit at their box faces, and the
        /// normal is always along a box axis.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            hitInfo = default;
            float len = direction.magnitude;
            if (len < 1e-9f) return false;
            Vector3 d = direction / len;
            bool triggers = queryTriggerInteraction == QueryTriggerInteraction.Collide ||
                queryTriggerInteraction == QueryTriggerInteraction.UseGlobal && queriesHitTriggers;
            float best = maxDistance;
            bool found = false;
            foreach (var c in Live())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0 || c.isTrigger && !triggers) continue;
                c.GetBox(out Vector3 lo, out Vector3 hi);
                float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
                int axis = -1;
                bool miss = false;
                for (int k = 0; k < 3 && !miss; k++)
                {
                    float o = origin[k], dk = d[k];
                    if (Math.Abs(dk) < 1e-12f) { miss = o < lo[k] || o > hi[k]; continue; }
                    float t1 = (lo[k] - o) / dk, t2 = (hi[k] - o) / dk;
                    if (t1 > t2) (t1, t2) = (t2, t1);
                    if (t1 > tmin) { tmin = t1; axis = k; }
                    if (t2 < tmax) tmax = t2;
                    miss = tmin > tmax;
                }
                // A ray starting inside a collider does not hit it.
                if (miss || axis < 0 || tmin < 0f || tmin > best) continue;
                if (found && tmin == best) continue;
                best = tmin; found = true;
                var n = Vector3.zero;
                n[axis] = d[axis] > 0 ? -1f : 1f;
                hitInfo = new RaycastHit { collider = c, point = origin + d * tmin, normal = n, distance = tmin };
            }
            return found;
        }

        // Moves box [lo,hi] by s along axis k, stopping at the first obstacle that overlaps it on the other
        // two axes; obstacles it already sinks into deeper than Eps on axis k are ignored. Returns the distance moved.
        internal static float SweepAxis(ref Vector3 lo, ref Vector3 hi, int k, float s, List<(Collider c, Vector3 lo, Vector3 hi)> obstacles, out int hit)
        {
            hit = -1;
            if (s == 0f) return 0f;
            int j1 = (k + 1) % 3, j2 = (k + 2) % 3;
            for (int i = 0; i < obstacles.Count; i++)
            {
                var o = obstacles[i];
                if (!(lo[j1] < o.hi[j1] - Eps && hi[j1] > o.lo[j1] + Eps && lo[j2] < o.hi[j2] - Eps && hi[j2] > o.lo[j2] + Eps)) continue;
                if (s > 0f)
                {
                    if (o.lo[k] < hi[k] - Eps) continue;
                    float gap = Math.Max(0f, o.lo[k] - hi[k]);
                    if (gap < s) { s = gap; hit = i; }
                }
                else
                {
                    if (o.hi[k] > lo[k] + Eps) continue;
                    float gap = Math.Min(0f, o.hi[k] - lo[k]);
                    if (gap > s) { s = gap; hit = i; }
                }
            }
            lo[k] += s; hi[k] += s;
            return s;
        }

        // Non-trigger live colliders for which keep(c) holds, with their boxes.
        internal static List<(Collider c, Vector3 lo, Vector3 hi)> Obstacles(Func<Collider, bool> keep)
        {
            var list = new List<(Collider, Vector3, Vector3)>();
            foreach (var c in Live())
            {
                if (c.isTrigger || !keep(c)) continue;
                c.GetBox(out Vector3 lo, out Vector3 hi);
                list.Add((c, lo, hi));
            }
            return list;
        }

        /// <summary>
        /// Unity's solver pushes overlapping bodies apart and applies friction and bounce. Here
        /// each rigidbody only sweeps its own box, and the contact messages come from boxes that
        /// overlap within ContactOffset, not from the colliders' true shapes.
        /// </summary>
        internal static void Simulate(float dt)
        {
            foreach (var rb in Object.FindObjectsOfType<Rigidbody>()) rb.Step(dt);

            var cols = Live();
            int n = cols.Count;
            var lo = new Vector3[n]; var hi = new Vector3[n]; var rbs = new Rigidbody[n];
            for (int i = 0; i < n; i++) { cols[i].GetBox(out lo[i], out hi[i]); rbs[i] = cols[i].attachedRigidbody; }
            var now = new Dictionary<(int, int, bool), Contact>();
            var enter = new List<Contact>(); var stay = new List<Contact>();
            for (int i = 0; i < n; i++)
                for (int j = i + 1; j < n; j++)
                {
                    if (!Touch(lo[i], hi[i], lo[j], hi[j])) continue;
                    Collider a = cols[i], b = cols[j];
                    // Colliders of one object or one rigidbody never meet each other.
                    if ((object)a.gameObject == b.gameObject || rbs[i] != null && (object)rbs[i] == rbs[j] || Ignored(a.gameObject.layer, b)) continue;
                    bool trigger = a.isTrigger || b.isTrigger;
                    // A trigger pair meets only when a side has a rigidbody (its own or a parent's) or is a CharacterController.
                    if (trigger && rbs[i] == null && rbs[j] == null && !(a is CharacterController) && !(b is CharacterController)) continue;
                    if (!trigger && !(rbs[i] != null && !rbs[i].isKinematic) && !(rbs[j] != null && !rbs[j].isKinematic)) continue;
                    int ia = a.GetInstanceID(), ib = b.GetInstanceID();
                    var key = ia < ib ? (ia, ib, trigger) : (ib, ia, trigger);
                    if (contacts.TryGetValue(key, out var c)) stay.Add(c);
                    else enter.Add(c = new Contact { a = a, b = b, trigger = trigger });
                    now[key] = c;
                }
            var old = contacts;
            contacts = now;
            // Exits first, so moving from one trigger into the next leaves the first before entering the second. A
            // collider disabled, deactivated or destroyed while touching gets no exit, as the engine documents.
            var live = new HashSet<Collider>(cols);
            foreach (var kv in old)
                if (!now.ContainsKey(kv.Key) && live.Contains(kv.Value.a) && live.Contains(kv.Value.b)) Send(kv.Value, "Exit");
            foreach (var c in enter) Send(c, "Enter");
            foreach (var c in stay) Send(c, "Stay");
        }

        static bool Touch(Vector3 alo, Vector3 ahi, Vector3 blo, Vector3 bhi)
        {
            const float t = ContactOffset;
            return alo.x <= bhi.x + t && blo.x <= ahi.x + t && alo.y <= bhi.y + t && blo.y <= ahi.y + t && alo.z <= bhi.z + t && blo.z <= ahi.z + t;
        }

        static void Send(Contact c, string phase)
        {
            SendTo(c.a, c.b, c, phase);
            SendTo(c.b, c.a, c, phase);
        }

        // Sends to the collider's object and to its rigidbody's object when that is another one.
        static void SendTo(Collider self, Collider other, Contact c, string phase)
        {
            if (self == null || other == null) return;
            object arg = other;
            string msg = "OnTrigger" + phase;
            if (!c.trigger)
            {
                msg = "OnCollision" + phase;
                Rigidbody rs = self.attachedRigidbody, ro = other.attachedRigidbody;
                Vector3 vs = rs != null ? rs.preStepVelocity : Vector3.zero, vo = ro != null ? ro.preStepVelocity : Vector3.zero;
                arg = new Collision { collider = other, rigidbody = ro };
            }
            var go = self.gameObject;
            go.SendMessage(msg, arg, SendMessageOptions.DontRequireReceiver);
            var rb = self.attachedRigidbody;
            if (rb != null && rb.gameObject != go) rb.gameObject.SendMessage(msg, arg, SendMessageOptions.DontRequireReceiver);
        }
    }
}
