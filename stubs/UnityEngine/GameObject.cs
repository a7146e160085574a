// Stand-in for UnityEngine.GameObject: components, active state, tags, layers, messages, Find.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> comps = new List<Component>();
        internal bool active = true;
        internal SceneData sceneData;
        string tagName = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, typeof(Transform), StandIn.CreationScene) { }
        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (var t in components) AddComponent(t);
        }
        internal GameObject(string name, Type transformType, SceneData scene)
        {
            this.name = name;
            sceneData = scene;
            StandIn.objects.Add(this);
            transform = (Transform)Attach(transformType);
            if (StandIn.building > 0 && StandIn.suspend == 0) StandIn.pendingWake.Add(this);
        }

        public Transform transform { get; internal set; }
        public GameObject gameObject => this;
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parentT == null || transform.parentT.gameObject.activeInHierarchy);
        /// <summary>
        /// Any string is stored, and null becomes "Untagged"; Unity throws for a tag that is not
        /// defined in the project.
        /// </summary>
        public string tag { get => tagName; set => tagName = value ?? "Untagged"; }
        /// <summary>
        /// Any int is kept here; Unity accepts only layers 0 to 31 and reports other values as an
        /// error.
        /// </summary>
        public int layer { get; set; }
        public Scene scene => new Scene(sceneData);

        public void SetActive(bool value)
        {
            if (active == value || destroyed) return;
            bool was = activeInHierarchy;
            active = value;
            if (sceneData == null) return;
            if (was && !value) StandIn.Deactivate(this);
            else if (!was && activeInHierarchy) StandIn.Activate(this);
        }

        // Creates the component without running any callback.
        internal Component Attach(Type type)
        {
            Component.constructing = this;
            Component c;
            try { c = (Component)Activator.CreateInstance(type, true); }
            finally { Component.constructing = null; }
            if (type.Assembly != typeof(Object).Assembly) FillDefaults(c, 0);
            c.gameObject = this;
            comps.Add(c);
            if (c is MonoBehaviour mb) StandIn.behaviours.Add(mb);
            return c;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
            {
                Debug.LogError("AddComponent: cannot add " + type); return null;
            }
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (transform.GetType() == type) return transform;
                var old = transform;
                var nt = (Transform)Attach(type);
                comps.Remove(nt);
                comps[comps.IndexOf(old)] = nt;
                nt.TakeOver(old);
                transform = nt;
                old.destroyed = true;
                return nt;
            }
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(rc.m_Type0) == null) AddComponent(rc.m_Type0);
            var comp = Attach(type);
            if (comp is MonoBehaviour mb && sceneData != null && activeInHierarchy && StandIn.suspend == 0)
            {
                if (StandIn.building > 0) StandIn.pendingWake.Add(this);
                else StandIn.Wake(mb);
            }
            return comp;
        }

        /// <summary>
        /// This stub has no TryGetComponent, which Unity's GameObject and Component both offer.
        /// </summary>
        public T GetComponent<T>() { foreach (var c in comps) if (c is T t) return t; return default; }
        public Component GetComponent(Type type) { foreach (var c in comps) if (type.IsInstanceOfType(c)) return c; return null; }
        public Component GetComponent(string type) { foreach (var c in comps) if (c.GetType().Name == type) return c; return null; }
        public T[] GetComponents<T>() { var l = new List<T>(); foreach (var c in comps) if (c is T t) l.Add(t); return l.ToArray(); }
        public void GetComponents<T>(List<T> results) { results.Clear(); results.AddRange(GetComponents<T>()); }
        public Component[] GetComponents(Type type) => Collect(type, false, false, false).ToArray();
        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) { foreach (var c in Collect(typeof(T), true, false, includeInactive)) return (T)(object)c; return default; }
        public Component GetComponentInChildren(Type type, bool includeInactive = false) { foreach (var c in Collect(type, true, false, includeInactive)) return c; return null; }
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => Collect(typeof(T), true, false, includeInactive).ConvertAll(c => (T)(object)c).ToArray();
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) { results.Clear(); results.AddRange(GetComponentsInChildren<T>(includeInactive)); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) => Collect(type, true, false, includeInactive).ToArray();
        public T GetComponentInParent<T>() => GetComponentInParent<T>(false);
        public T GetComponentInParent<T>(bool includeInactive) { foreach (var c in Collect(typeof(T), false, true, includeInactive)) return (T)(object)c; return default; }
        public Component GetComponentInParent(Type type, bool includeInactive = false) { foreach (var c in Collect(type, false, true, includeInactive)) return c; return null; }

        List<Component> Collect(Type type, bool down, bool up, bool inactive)
        {
            var r = new List<Component>();
            if (up) { for (var t = transform; t != null; t = t.parentT) Add(t.gameObject, type, inactive, r); }
            else Walk(this, type, down, inactive, r);
            return r;
        }
        static void Walk(GameObject go, Type type, bool down, bool inactive, List<Component> r)
        {
            Add(go, type, inactive, r);
            if (down) foreach (var ch in go.transform.children) Walk(ch.gameObject, type, true, inactive, r);
        }
        static void Add(GameObject go, Type type, bool inactive, List<Component> r)
        {
            if (!inactive && !go.activeInHierarchy) return;
            foreach (var c in go.comps) if (type.IsInstanceOfType(c)) r.Add(c);
        }

        public void SendMessage(string methodName) => StandIn.Send(this, methodName, null, false, SendMessageOptions.RequireReceiver, 0);
        public void SendMessage(string methodName, object value) => StandIn.Send(this, methodName, value, true, SendMessageOptions.RequireReceiver, 0);
        public void SendMessage(string methodName, SendMessageOptions options) => StandIn.Send(this, methodName, null, false, options, 0);
        public void SendMessage(string methodName, object value, SendMessageOptions options) => StandIn.Send(this, methodName, value, true, options, 0);
        public void BroadcastMessage(string methodName) => StandIn.Send(this, methodName, null, false, SendMessageOptions.RequireReceiver, 1);
        public void BroadcastMessage(string methodName, object parameter) => StandIn.Send(this, methodName, parameter, true, SendMessageOptions.RequireReceiver, 1);
        public void BroadcastMessage(string methodName, SendMessageOptions options) => StandIn.Send(this, methodName, null, false, options, 1);
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) => StandIn.Send(this, methodName, parameter, true, options, 1);

        public static GameObject Find(string name)
        {
            foreach (var go in StandIn.objects)
                if (go.InScene && go.activeInHierarchy && (name.Contains("/") ? go.transform.MatchesPath(name) : go.name == name)) return go;
            return null;
        }
        /// <summary>
        /// A tag that is not defined gives null here, where Unity throws; this stub also has no
        /// FindWithTag, FindGameObjectsWithTag or GameObject.CompareTag, which Unity has.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (var go in StandIn.objects) if (go.InScene && go.activeInHierarchy && go.tagName == tag) return go;
            return null;
        }

        internal bool InScene => !destroyed && sceneData != null && sceneData.loaded;
    }

    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }
}
