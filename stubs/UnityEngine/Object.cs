// Stand-in for UnityEngine.Object: identity, destroyed == null, Destroy, Instantiate (deep copy), Find*.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
#pragma warning disable SYSLIB0050 // [Serializable]/[NonSerialized] are what Unity's serializer keys on

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        readonly int id = ++nextId;
        string objName = "";
        internal bool destroyed;

        public string name
        {
            get => this is Component c ? (c.gameObject != null ? c.gameObject.name : "") : objName;
            set { if (this is Component c) c.gameObject.name = value; else objName = value; }
        }
        /// <summary>
        /// IDs here count up from 1 in creation order; Unity's instance IDs are not sequential and
        /// are negative for objects created at runtime.
        /// </summary>
        public int GetInstanceID() => id;
        public override string ToString() => name + " (" + GetType().Name + ")";
        public override bool Equals(object other) => other is Object o ? this == o : other == null && !Alive(this);
        public override int GetHashCode() => id;

        internal static bool Alive(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
        public static implicit operator bool(Object o) => Alive(o);
        public static bool operator ==(Object a, Object b)
        {
            if (ReferenceEquals(a, null)) return !Alive(b);
            if (ReferenceEquals(b, null)) return !Alive(a);
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);

        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t)
        {
            if (!Alive(obj)) return;
            if (obj is Transform) { Debug.LogError("Destroying the transform component is not allowed."); return; }
            StandIn.destroyQueue.Add((obj, StandIn.time + Math.Max(0f, t)));
        }
        public static void DestroyImmediate(Object obj) => DestroyImmediate(obj, false);
        /// <summary>
        /// The allowDestroyingAssets flag is ignored, so any live object is destroyed at once;
        /// Unity refuses to destroy an asset unless the flag is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) { if (Alive(obj)) StandIn.DoDestroy(obj); }
        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (!Alive(go)) return;
            // A child object is moved along with its whole root hierarchy; Unity instead only
            // warns, since DontDestroyOnLoad works only for root GameObjects.
            go = go.transform.root.gameObject;
            if (go.sceneData != null) StandIn.SetScene(go, StandIn.ddol);
        }

        public static T FindObjectOfType<T>() where T : Object { foreach (var o in StandIn.FindAll(typeof(T))) return (T)o; return null; }
        public static T[] FindObjectsOfType<T>() where T : Object => StandIn.FindAll(typeof(T)).ConvertAll(o => (T)o).ToArray();
        public static Object FindObjectOfType(Type type) { foreach (var o in StandIn.FindAll(type)) return o; return null; }
        public static Object[] FindObjectsOfType(Type type) => StandIn.FindAll(type).ToArray();

        public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null, false, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Clone(original, parent, false, null);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Clone(original, parent, worldPositionStays, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Clone(original, null, false, (position, rotation));
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Clone(original, parent, false, (position, rotation));
        public static Object Instantiate(Object original) => Clone(original, null, false, null);
        public static Object Instantiate(Object original, Transform parent) => Clone(original, parent, false, null);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Clone(original, null, false, (position, rotation));
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) => Clone(original, parent, false, (position, rotation));

        // Copies the hierarchy of original (a GameObject, a Component's GameObject or a ScriptableObject).
        static Object Clone(Object original, Transform parent, bool stays, (Vector3 p, Quaternion r)? place)
        {
            if (!Alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            if (original is ScriptableObject so)
            {
                var copy = (ScriptableObject)StandIn.Create(so.GetType(), null);
                copy.name = so.name + "(Clone)";
                map[so] = copy;
                CopyFields(so, copy, map);
                StandIn.Message(copy, "Awake"); StandIn.Message(copy, "OnEnable");
                return copy;
            }
            if (!(original is GameObject) && !(original is Component))
            {
                var asset = (Object)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, asset, map);
                asset.name = original.name + "(Clone)";
                return asset;
            }
            var srcRoot = original as GameObject ?? ((Component)original).gameObject;
            var st = srcRoot.transform;
            var scene = parent != null ? parent.gameObject.sceneData : StandIn.CreationScene;
            StandIn.suspend++;
            GameObject root;
            try
            {
                root = CloneTree(srcRoot, map, scene);
                foreach (var pair in new List<KeyValuePair<object, object>>(map))
                    if (pair.Key is Component sc && !(pair.Key is Transform && pair.Key.GetType() == typeof(Transform)))
                    {
                        if (sc is ISerializationCallbackReceiver r) r.OnBeforeSerialize();
                        CopyFields(sc, pair.Value, map);
                        if (pair.Value is ISerializationCallbackReceiver r2) r2.OnAfterDeserialize();
                    }
                root.name = srcRoot.name + "(Clone)";
                var rt = root.transform;
                if (parent != null) rt.SetParent(parent, stays);
                if (place != null) rt.SetPositionAndRotation(place.Value.p, place.Value.r);
                else if (parent == null) rt.SetPositionAndRotation(st.position, st.rotation);
            }
            finally { StandIn.suspend--; }
            if (StandIn.building > 0) StandIn.pendingWake.Add(root);
            else if (root.sceneData != null && root.activeInHierarchy) StandIn.Activate(root);
            return original is GameObject ? root : (Object)map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map, SceneData scene)
        {
            var go = new GameObject(src.name, src.transform.GetType(), scene);
            go.tag = src.tag; go.layer = src.layer; go.active = src.active;
            map[src] = go; map[src.transform] = go.transform;
            var t = go.transform; var s = src.transform;
            t.lp = s.lp; t.lr = s.lr; t.ls = s.ls;
            foreach (var c in src.comps)
            {
                if (c is Transform) continue;
                var nc = go.Attach(c.GetType());
                if (c is Behaviour b) ((Behaviour)nc).on = b.on;
                map[c] = nc;
            }
            foreach (var child in s.children)
                CloneTree(child.gameObject, map, scene).transform.SetParentRaw(t);
            return go;
        }

        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
        static readonly Assembly stubs = typeof(Object).Assembly;

        // The fields Unity would serialize: public or [SerializeField], not static/readonly/[NonSerialized].
        // Stand-in types (this assembly) copy all their own instance fields; core base classes are skipped.
        static FieldInfo[] Fields(Type type)
        {
            lock (fieldCache)
            {
                if (fieldCache.TryGetValue(type, out var fs)) return fs;
                var list = new List<FieldInfo>();
                for (var t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component)
                     && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(Transform) && t != typeof(ScriptableObject); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (t.Assembly == stubs) { list.Add(f); continue; }
                        if (f.IsInitOnly || (f.Attributes & FieldAttributes.NotSerialized) != 0 || !(f.IsPublic || f.IsDefined(typeof(SerializeField)))) continue;
                        if (Serializable(f.FieldType)) list.Add(f);
                    }
                return fieldCache[type] = list.ToArray();
            }
        }

        static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && Serializable(t.GetElementType());
            // A list or array whose elements are lists, or a list of arrays, passes here and gets
            // copied; Unity's serializer does not serialize such nested containers.
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            bool ser = (t.Attributes & TypeAttributes.Serializable) != 0;
            if (t.Assembly == stubs) return t.IsValueType || ser;
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract || t == typeof(object) || (t.Namespace ?? "").StartsWith("System")) return false;
            return ser;
        }

        // As Unity's serializer leaves them: null strings, lists, arrays and serializable classes filled in.
        internal static void FillDefaults(object o, int depth)
        {
            foreach (var f in Fields(o.GetType()))
            {
                var t = f.FieldType;
                // Nothing is filled once depth passes 3, so more deeply nested classes stay null;
                // Unity's serializer fills nested serializable classes down to ten levels.
                if (f.GetValue(o) != null || typeof(Object).IsAssignableFrom(t) || depth > 3) continue;
                if (t == typeof(string)) f.SetValue(o, "");
                else if (t.IsArray) f.SetValue(o, Array.CreateInstance(t.GetElementType(), 0));
                else if (t.IsClass && t.GetConstructor(Type.EmptyTypes) != null)
                {
                    var v = Activator.CreateInstance(t);
                    if (t.Assembly != stubs) FillDefaults(v, depth + 1);
                    f.SetValue(o, v);
                }
            }
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            foreach (var f in Fields(src.GetType())) f.SetValue(dst, CopyValue(f.GetValue(src), f.FieldType, map, 0, src.GetType().Assembly == stubs));
        }

        static object CopyValue(object v, Type declared, Dictionary<object, object> map, int depth, bool shallow)
        {
            if (v == null)
            {
                if (shallow || depth > 7) return null;
                if (declared.IsArray) return Array.CreateInstance(declared.GetElementType(), 0);
                if (declared.IsGenericType && declared.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(declared);
                // A null string or serializable-class field stays null in the copy; Unity's
                // serializer cannot store null for these and gives the clone an empty string or a
                // new instance.
                return null;
            }
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            var t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || v is Delegate) return v;
            if (v is Array a)
            {
                var na = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), t.GetElementType(), map, depth + 1, shallow), i);
                return na;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(t);
                var et = t.GetGenericArguments()[0];
                foreach (var e in (IList)v) nl.Add(CopyValue(e, et, map, depth + 1, shallow));
                return nl;
            }
            // Past depth 7 the copy shares the source's reference; Unity copies nested
            // serializable classes down to ten levels.
            if (shallow || t.Assembly == stubs && t.IsValueType || depth > 7) return v;
            if (t.IsValueType && Fields(t).Length == 0) return v;
            var copy = t.IsValueType ? v : Activator.CreateInstance(t, true);
            foreach (var f in Fields(t)) f.SetValue(copy, CopyValue(f.GetValue(v), f.FieldType, map, depth + 1, false));
            return copy;
        }
    }
}
