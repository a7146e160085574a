// Stand-in for UnityEngine.Transform: hierarchy, local and world position/rotation/scale.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space { World = 0, Self = 1 }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();
        internal Vector3 lp = new Vector3(0, 0, 0);
        internal Quaternion lr = new Quaternion(0, 0, 0, 1);
        internal Vector3 ls = new Vector3(1, 1, 1);

        protected Transform() { }

        public Vector3 localPosition { get => lp; set => lp = value; }
        public Quaternion localRotation { get => lr; set => lr = value; }
        public Vector3 localScale { get => ls; set => ls = value; }
        public Vector3 position
        {
            get => parentT == null ? lp : parentT.TransformPoint(lp);
            set => lp = parentT == null ? value : parentT.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => parentT == null ? lr : parentT.rotation * lr;
            set => lr = parentT == null ? value : Inv(parentT.rotation) * value;
        }
        /// <summary>
        /// Scales multiply per axis here and ignore the parent's rotation, unlike Unity, which
        /// derives lossyScale from the full world matrix, so the two differ under rotated,
        /// non-uniformly scaled parents.
        /// </summary>
        public Vector3 lossyScale => parentT == null ? ls : Mul(parentT.lossyScale, ls);
        public Vector3 eulerAngles { get => ToEuler(rotation); set => rotation = Quaternion.Euler(value.x, value.y, value.z); }
        public Vector3 localEulerAngles { get => ToEuler(lr); set => lr = Quaternion.Euler(value.x, value.y, value.z); }
        public Vector3 forward { get => rotation * new Vector3(0, 0, 1); set => rotation = Quaternion.LookRotation(value, new Vector3(0, 1, 0)); }
        public Vector3 right { get => rotation * new Vector3(1, 0, 0); set => rotation = Quaternion.FromToRotation(new Vector3(1, 0, 0), value); }
        public Vector3 up { get => rotation * new Vector3(0, 1, 0); set => rotation = Quaternion.FromToRotation(new Vector3(0, 1, 0), value); }

        public Transform parent { get => parentT; set => SetParent(value, true); }
        public Transform root { get { var t = this; while (t.parentT != null) t = t.parentT; return t; } }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        /// <summary>
        /// A root transform gives 0 here, unlike Unity, which gives its index among the scene's
        /// root objects.
        /// </summary>
        public int GetSiblingIndex() => parentT == null ? 0 : parentT.children.IndexOf(this);
        public bool IsChildOf(Transform parent) { for (var t = this; t != null; t = t.parentT) if (t == parent) return true; return false; }

        public IEnumerator GetEnumerator() { for (int i = 0; i < children.Count; i++) yield return children[i]; }

        public Transform Find(string n)
        {
            // A leading slash names a path from a root object, as in the engine.
            if (n.StartsWith("/")) return GameObject.Find(n)?.transform;
            var t = this;
            foreach (var part in n.Split('/'))
            {
                if (part.Length == 0) continue;
                Transform hit = null;
                foreach (var c in t.children) if (c.gameObject.name == part) { hit = c; break; }
                if (hit == null) return null;
                t = hit;
            }
            return t;
        }
        internal bool MatchesPath(string path)
        {
            var parts = path.Trim('/').Split('/');
            var t = this;
            for (int i = parts.Length - 1; i >= 0; i--, t = t.parentT)
                if (t == null || t.gameObject.name != parts[i]) return false;
            return !path.StartsWith("/") || t == null;
        }

        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == parentT) return;
            if (p != null && p.IsChildOf(this)) { Debug.LogError("Cannot make a transform a child of itself or its children."); return; }
            Vector3 wp = position, sc = lossyScale; Quaternion wr = rotation;
            var go = gameObject;
            bool was = go.activeInHierarchy;
            SetParentRaw(p);
            if (p != null && p.gameObject.sceneData != go.sceneData) StandIn.SetScene(go, p.gameObject.sceneData);
            if (worldPositionStays)
            {
                position = wp; rotation = wr;
                ls = p == null ? sc : Div(sc, p.lossyScale);
            }
            if (go.sceneData == null || StandIn.suspend > 0) return;
            bool now = go.activeInHierarchy;
            if (was && !now) StandIn.Deactivate(go);
            else if (!was && now) StandIn.Activate(go);
        }
        internal void SetParentRaw(Transform p)
        {
            parentT?.children.Remove(this);
            parentT = p;
            p?.children.Add(this);
        }
        // Used when AddComponent<RectTransform> replaces the plain Transform.
        internal void TakeOver(Transform old)
        {
            lp = old.lp; lr = old.lr; ls = old.ls; parentT = old.parentT;
            if (parentT != null) parentT.children[parentT.children.IndexOf(old)] = this;
            foreach (var c in old.children) { c.parentT = this; children.Add(c); }
            old.children.Clear(); old.parentT = null;
        }

        public void SetPositionAndRotation(Vector3 position, Quaternion rotation) { this.position = position; this.rotation = rotation; }

        public Vector3 TransformPoint(Vector3 p) { var v = lp + lr * Mul(ls, p); return parentT == null ? v : parentT.TransformPoint(v); }
        public Vector3 TransformPoint(float x, float y, float z) => TransformPoint(new Vector3(x, y, z));
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            var v = parentT == null ? p : parentT.InverseTransformPoint(p);
            return Div(Inv(lr) * (v - lp), ls);
        }
        public Vector3 TransformDirection(Vector3 d) => rotation * d;
        public Vector3 TransformDirection(float x, float y, float z) => TransformDirection(new Vector3(x, y, z));

        public void Translate(Vector3 translation) => Translate(translation, Space.Self);
        public void Translate(Vector3 translation, Space relativeTo) => position = position + (relativeTo == Space.Self ? TransformDirection(translation) : translation);
        public void Translate(float x, float y, float z) => Translate(new Vector3(x, y, z), Space.Self);
        public void Translate(float x, float y, float z, Space relativeTo) => Translate(new Vector3(x, y, z), relativeTo);
        public void Translate(Vector3 translation, Transform relativeTo) => position = position + (relativeTo != null ? relativeTo.TransformDirection(translation) : translation);

        public void Rotate(Vector3 eulers) => Rotate(eulers, Space.Self);
        public void Rotate(Vector3 eulers, Space relativeTo) => Apply(Quaternion.Euler(eulers.x, eulers.y, eulers.z), relativeTo);
        public void Rotate(float x, float y, float z) => Rotate(new Vector3(x, y, z), Space.Self);
        public void Rotate(float x, float y, float z, Space relativeTo) => Rotate(new Vector3(x, y, z), relativeTo);
        public void Rotate(Vector3 axis, float angle) => Rotate(axis, angle, Space.Self);
        public void Rotate(Vector3 axis, float angle, Space relativeTo) => Apply(Quaternion.AngleAxis(angle, axis), relativeTo);
        void Apply(Quaternion q, Space s)
        {
            if (s == Space.Self) lr = lr * q;
            else rotation = q * rotation;
        }

        public void LookAt(Transform target) { if (target != null) LookAt(target.position, new Vector3(0, 1, 0)); }
        public void LookAt(Transform target, Vector3 worldUp) { if (target != null) LookAt(target.position, worldUp); }
        public void LookAt(Vector3 worldPosition) => LookAt(worldPosition, new Vector3(0, 1, 0));
        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            var d = worldPosition - position;
            if (d.x * d.x + d.y * d.y + d.z * d.z > 1e-12f) rotation = Quaternion.LookRotation(d, worldUp);
        }

        static Quaternion Inv(Quaternion q)
        {
            float n = q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w;
            if (n < 1e-12f) return q;
            return new Quaternion(-q.x / n, -q.y / n, -q.z / n, q.w / n);
        }
        static Vector3 Mul(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        static Vector3 Div(Vector3 a, Vector3 b) => new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);

        // Unity's Euler order: z, then x, then y (degrees, each in [0, 360)).
        internal static Vector3 ToEuler(Quaternion q)
        {
            double x = q.x, y = q.y, z = q.z, w = q.w;
            double sx = 2 * (w * x - y * z), ex, ey, ez;
            if (Math.Abs(sx) < 0.999999)
            {
                ex = Math.Asin(sx);
                ey = Math.Atan2(2 * (x * z + w * y), 1 - 2 * (x * x + y * y));
                ez = Math.Atan2(2 * (x * y + w * z), 1 - 2 * (x * x + z * z));
            }
            else
            {
                ex = Math.PI / 2 * Math.Sign(sx);
                ey = Math.Atan2(-2 * (x * z - w * y), 1 - 2 * (y * y + z * z));
                ez = 0;
            }
            return new Vector3(Deg(ex), Deg(ey), Deg(ez));
        }
        static float Deg(double r) { var d = (float)(r * 180 / Math.PI) % 360f; if (d < 0) d += 360f; return d >= 360f ? 0 : d; }
    }
}
