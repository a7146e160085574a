// Stand-in for UnityEngine's Collider family, CharacterController and Rigidbody (world-space boxes, see Physics.cs).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public Collider() { Physics.registry.Add(this); }
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
        // Empty when the collider is disabled or its object inactive, as in the engine.
        public Bounds bounds
        {
            get
            {
                if (!enabled || !gameObject.activeInHierarchy) return new Bounds(Vector3.zero, Vector3.zero);
                Shape(out Vector3 c, out Vector3 e);
                return new Bounds(c, e * 2f);
            }
        }
        public Vector3 ClosestPoint(Vector3 position) => bounds.ClosestPoint(position);

        internal void GetBox(out Vector3 lo, out Vector3 hi) { Shape(out Vector3 c, out Vector3 e); lo = c - e; hi = c + e; }
        internal virtual void Shape(out Vector3 c, out Vector3 e) { c = transform.position; e = Vector3.zero; }

        // World AABB (center, extents) of a local box under this transform, rotated corners included.
        internal void OrientedBox(Vector3 center, Vector3 half, out Vector3 c, out Vector3 e)
        {
            var t = transform;
            c = t.TransformPoint(center);
            Vector3 s = t.lossyScale; Quaternion q = t.rotation;
            float hx = Math.Abs(half.x * s.x), hy = Math.Abs(half.y * s.y), hz = Math.Abs(half.z * s.z);
            if (q.x == 0f && q.y == 0f && q.z == 0f) { e = new Vector3(hx, hy, hz); return; }
            // |R| applied to the half sizes, R being the rotation matrix of q.
            float xx = q.x * q.x, yy = q.y * q.y, zz = q.z * q.z, xy = q.x * q.y, xz = q.x * q.z, yz = q.y * q.z, wx = q.w * q.x, wy = q.w * q.y, wz = q.w * q.z;
            e = new Vector3(
                Math.Abs(1f - 2f * (yy + zz)) * hx + Math.Abs(2f * (xy - wz)) * hy + Math.Abs(2f * (xz + wy)) * hz,
                Math.Abs(2f * (xy + wz)) * hx + Math.Abs(1f - 2f * (xx + zz)) * hy + Math.Abs(2f * (yz - wx)) * hz,
                Math.Abs(2f * (xz - wy)) * hx + Math.Abs(2f * (yz + wx)) * hy + Math.Abs(1f - 2f * (xx + yy)) * hz);
        }
        internal static float MaxAbs(float a, float b) => Math.Max(Math.Abs(a), Math.Abs(b));
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        internal override void Shape(out Vector3 c, out Vector3 e) => OrientedBox(center, size * 0.5f, out c, out e);
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        internal override void Shape(out Vector3 c, out Vector3 e)
        {
            Vector3 s = transform.lossyScale;
            float r = Math.Abs(radius) * MaxAbs(MaxAbs(s.x, s.y), s.z);
            c = transform.TransformPoint(center);
            e = new Vector3(r, r, r);
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f, height = 2f;
        public int direction = 1;
        internal override void Shape(out Vector3 c, out Vector3 e)
        {
            Vector3 s = transform.lossyScale;
            int k = direction, j1 = (k + 1) % 3, j2 = (k + 2) % 3;
            float r = Math.Abs(radius) * MaxAbs(s[j1], s[j2]), half = Math.Max(Math.Abs(height * s[k]) * 0.5f, r);
            var seg = Vector3.zero;
            seg[k] = half - r;
            seg = transform.rotation * seg;
            c = transform.TransformPoint(center);
            e = new Vector3(Math.Abs(seg.x) + r, Math.Abs(seg.y) + r, Math.Abs(seg.z) + r);
        }
    }

    // The mesh's bounds box (sharedMesh, else the MeshFilter's mesh); a unit box when neither has a size.
    public class MeshCollider : Collider
    {
        public Mesh sharedMesh;
        /// <summary>
        /// Unity collides against the mesh's triangles, or against its convex hull when convex is
        /// set, and there a MeshCollider without a mesh collides with nothing. Here it still blocks
        /// as a unit box.
        /// </summary>
        internal override void Shape(out Vector3 c, out Vector3 e)
        {
            var m = sharedMesh != null ? sharedMesh : GetComponent<MeshFilter>()?.sharedMesh;
            if (m != null && m.bounds.size != Vector3.zero) OrientedBox(m.bounds.center, m.bounds.extents, out c, out e);
            else OrientedBox(Vector3.zero, Vector3.one * 0.5f, out c, out e);
        }
    }

    // An upright capsule that moves only through Move, sliding along the boxes it meets.
    public class CharacterController : Collider
    {
        public Vector3 center;
        public float height = 2f, radius = 0.5f, stepOffset = 0.3f;
        public Vector3 velocity { get; private set; }
        public bool isGrounded { get; private set; }

        internal override void Shape(out Vector3 c, out Vector3 e)
        {
            Vector3 s = transform.lossyScale;
            float r = Math.Abs(radius) * MaxAbs(s.x, s.z), half = Math.Max(Math.Abs(height * s.y) * 0.5f, r);
            c = transform.TransformPoint(center);
            e = new Vector3(r, half, r);
        }

        bool Own(Collider c)
        {
            for (var t = c.transform; t != null; t = t.parent) if (t == transform) return true;
            return false;
        }

        // Vertical part first, then x, then z; each part stops at the first non-trigger collider in the way.
        public CollisionFlags Move(Vector3 motion)
        {
            if (!enabled || !gameObject.activeInHierarchy)
            {
                Debug.LogError("CharacterController.Move called on inactive controller");
                return CollisionFlags.None;
            }
            var obstacles = Physics.Obstacles(c => !Own(c));
            GetBox(out Vector3 lo, out Vector3 hi);
            Vector3 start = lo;
            var flags = CollisionFlags.None;
            var hits = new List<(Collider c, Vector3 n)>();
            foreach (int k in new[] { 1, 0, 2 })
            {
                float s = motion[k];
                if (s == 0f) continue;
                float m = Physics.SweepAxis(ref lo, ref hi, k, s, obstacles, out int h);
                if (h >= 0 && k != 1)
                {
                    float rise = obstacles[h].hi.y - lo.y;
                    Vector3 l2 = lo, h2 = hi;
                    if (rise > 0f && rise <= stepOffset && Physics.SweepAxis(ref l2, ref h2, 1, rise, obstacles, out int up) == rise && up < 0)
                    {
                        float m2 = Physics.SweepAxis(ref l2, ref h2, k, s - m, obstacles, out int h3);
                        if (m2 != 0f) { lo = l2; hi = h2; h = h3; }
                    }
                }
                if (h < 0) continue;
                flags |= k != 1 ? CollisionFlags.Sides : s < 0f ? CollisionFlags.Below : CollisionFlags.Above;
                var n = Vector3.zero;
                // Normals are box axes here, where Unity reports the surface normal at the contact
                // point.
                n[k] = s > 0f ? -1f : 1f;
                if (!hits.Exists(x => (object)x.c == obstacles[h].c)) hits.Add((obstacles[h].c, n));
            }
            Vector3 delta = lo - start;
            transform.position += delta;
            velocity = Time.deltaTime > 0f ? delta / Time.deltaTime : Vector3.zero;
            isGrounded = (flags & CollisionFlags.Below) != 0;
            foreach (var (c, n) in hits)
            {
                if (c == null) continue;
                var hit = new ControllerColliderHit { controller = this, collider = c, normal = n, moveDirection = motion.normalized };
                gameObject.SendMessage("OnControllerColliderHit", hit, SendMessageOptions.DontRequireReceiver);
            }
            return flags;
        }
    }

    public class Rigidbody : Component
    {
        /// <summary>
        /// Step never rotates the body, so angularVelocity and angularDrag have no effect here,
        /// unlike Unity.
        /// </summary>
        public Vector3 velocity, angularVelocity;
        public float mass = 1f, drag, angularDrag = 0.05f;
        public bool isKinematic, useGravity = true;
        bool detect = true;
        public bool detectCollisions { get => detect; set { detect = value; if (!value) Physics.anyNoDetect = true; } }
        Vector3 accel, dv;
        internal Vector3 preStepVelocity;

        public Vector3 position { get => transform.position; set => transform.position = value; }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic) return;
            switch (mode)
            {
                case ForceMode.Force: accel += force / mass; break;
                case ForceMode.Acceleration: accel += force; break;
                case ForceMode.Impulse: dv += force / mass; break;
                default: dv += force; break;
            }
        }
        public void AddRelativeForce(Vector3 force, ForceMode mode = ForceMode.Force) => AddForce(transform.rotation * force, mode);

        // Forces from AddForce act at the next step, as in the engine; then the body moves, sliding along colliders.
        internal void Step(float dt)
        {
            if (isKinematic) { accel = dv = preStepVelocity = Vector3.zero; return; }
            if (useGravity) velocity += Physics.gravity * dt;
            velocity += accel * dt + dv;
            accel = dv = Vector3.zero;
            if (drag > 0f) velocity *= Math.Max(0f, 1f - drag * dt);
            preStepVelocity = velocity;
            Vector3 move = velocity * dt;
            if (move.x == 0f && move.y == 0f && move.z == 0f) return;
            bool any = false;
            Vector3 lo = Vector3.zero, hi = Vector3.zero;
            foreach (var c in GetComponentsInChildren<Collider>())
            {
                if (!c.enabled || c.isTrigger || c.attachedRigidbody != this) continue;
                c.GetBox(out Vector3 l, out Vector3 h);
                lo = any ? Vector3.Min(lo, l) : l; hi = any ? Vector3.Max(hi, h) : h;
                any = true;
            }
            if (!detectCollisions || !any) { transform.position += move; return; }
            var obstacles = Physics.Obstacles(c => c.attachedRigidbody != this && !Physics.Ignored(gameObject.layer, c));
            Vector3 start = lo;
            foreach (int k in new[] { 1, 0, 2 })
            {
                Physics.SweepAxis(ref lo, ref hi, k, move[k], obstacles, out int h);
                // A blocked axis simply loses its velocity. Unity's solver would use the
                // colliders' physic materials for friction and bounce instead.
                if (h >= 0) velocity[k] = 0f;
            }
            transform.position += lo - start;
        }
    }
}
