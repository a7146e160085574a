// Stand-in for Unity's player loop and scene loading, with the host's API (not Unity's): Reset, Frame, Run, scenes, prefabs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class StandIn
    {
        public static List<string> Log { get; } = new List<string>();
        public static bool Echo;
        public static string PersistentDataPath { get => Application.persistentDataPath; set => Application.persistentDataPath = value; }
        public static bool QuitCalled { get; internal set; }

        internal sealed class Reg { public string name; public int index; public Action build; }
        sealed class Pending { public AsyncOperation op; public int due; }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<(Object obj, float due)> destroyQueue = new List<(Object, float)>();
        internal static readonly List<GameObject> pendingWake = new List<GameObject>();
        internal static readonly List<SceneData> scenes = new List<SceneData>();
        internal static readonly List<Reg> registry = new List<Reg>();
        static readonly List<Pending> pending = new List<Pending>();
        internal static SceneData active, ddol, buildScene;
        internal static int building, suspend, frames;
        internal static float time, fixedTime, levelLoadTime;
        static double clock;
        internal static bool inFixed, inFrame;

        static StandIn() { Init(); }

        static void Init()
        {
            ddol = new SceneData { name = "DontDestroyOnLoad", buildIndex = -1, loaded = true };
            active = new SceneData { name = "Untitled", buildIndex = -1, loaded = true };
            scenes.Add(active);
        }

        internal static SceneData CreationScene => building > 0 && buildScene != null ? buildScene : active;

        public static void Reset()
        {
            // The closing game's objects get OnDisable and OnDestroy, as in the engine, so the counts its scripts share settle.
            foreach (var go in objects.ToArray()) if (go.InScene && go.transform.parent == null) Safe(() => Object.DestroyImmediate(go));
            foreach (var go in objects)
            {
                go.destroyed = true;
                foreach (var c in go.comps) c.destroyed = true;
            }
            objects.Clear(); behaviours.Clear(); coroutines.Clear(); destroyQueue.Clear(); pendingWake.Clear();
            scenes.Clear(); registry.Clear(); pending.Clear();
            building = suspend = frames = 0;
            time = fixedTime = levelLoadTime = 0; clock = 0;
            inFixed = inFrame = false;
            Time.timeScale = 1f; Time.fixedDeltaTime = 0.02f;
            Application.backgroundLoadingPriority = ThreadPriority.Normal;
            Random.InitState(0);
            Log.Clear(); QuitCalled = false;
            SceneManager.ResetEvents();
            Init();
            Safe(Physics.ResetState); Safe(global::LeanTween.ResetState); Safe(Rewired.ReInput.ResetState);
            Safe(UnityEngine.Analytics.AnalyticsEvent.ResetState); Safe(RenderSettings.ResetState);
        }

        public static void Frame()
        {
            inFrame = true;
            try
            {
                foreach (var p in pending.ToArray())
                    if (p.due <= frames) { p.op.Finish(); if (p.op.isDone) pending.Remove(p); }
                for (int guard = 0; guard < 10 && RunStarts(); guard++) { }
                float fdt = Time.fixedDeltaTime;
                for (int n = 0; fixedTime <= time + 1e-5f; n++)
                {
                    // A frame runs at most 20 fixed steps here, then drops the rest of the backlog
                    // by setting fixedTime one step past time; Unity limits catch-up through
                    // Time.maximumDeltaTime instead. A fixedDeltaTime of zero or less runs no
                    // fixed step at all.
                    if (n >= 20 || fdt <= 0) { fixedTime = time + fdt; break; }
                    inFixed = true;
                    try { Each("FixedUpdate"); Safe(() => Physics.Simulate(fdt)); }
                    finally { inFixed = false; }
                    fixedTime += fdt;
                }
                Each("Update");
                RunInvokes();
                RunCoroutines(false);
                Safe(global::LeanTween.Update);
                Safe(ParticleSystem.TickAll);
                Each("LateUpdate");
                RenderImages();
                RunCoroutines(true);
                // Queued Destroy calls only take effect here, after LateUpdate, OnRenderImage and
                // end-of-frame coroutines have seen those objects. Unity carries them out after
                // the Update loop but before rendering.
                FlushDestroy();
            }
            finally { inFrame = false; }
            // Time advances by Time.frameTime scaled by Time.timeScale, not by measured wall-clock
            // time as in Unity.
            clock += Time.frameTime * Time.timeScale;
            time = (float)clock;
            frames++;
        }

        public static void Run(float seconds)
        {
            for (int i = (int)Math.Round(seconds * 60); i > 0; i--) Frame();
        }

        public static bool RunUntil(Func<bool> cond, float maxSeconds = 60f)
        {
            for (int i = (int)Math.Round(maxSeconds * 60); i > 0; i--)
            {
                if (cond()) return true;
                Frame();
            }
            return cond();
        }

        public static void RegisterScene(string name, int buildIndex, Action build)
        {
            registry.RemoveAll(r => r.name == name);
            registry.Add(new Reg { name = name, index = buildIndex, build = build });
        }

        public static void LoadScene(string name)
        {
            SceneManager.LoadScene(name);
            Frame();
        }

        // The window gaining or losing focus, or the app pausing: the message goes to every active, enabled script.
        public static void Focus(bool hasFocus) { SendAll("OnApplicationFocus", hasFocus); }
        public static void Pause(bool paused) => SendAll("OnApplicationPause", paused);

        static void SendAll(string name, bool arg)
        {
            foreach (var mb in behaviours.ToArray())
                if (mb.enabledCalled && !mb.destroyed && Pick(mb.GetType(), name, arg, true, out var args) is MethodInfo m) Invoke(mb, m, args);
        }

        public static void MarkPrefab(GameObject go)
        {
            if (!Object.Alive(go)) return;
            if (go.sceneData != null && go.activeInHierarchy && building == 0) Deactivate(go);
            go.transform.SetParentRaw(null);
            SetScene(go, null);
        }

        // ---- engine internals ----

        internal static void Safe(Action a)
        {
            try { a(); }
            catch (Exception e) { Debug.LogException(e is TargetInvocationException t && t.InnerException != null ? t.InnerException : e); }
        }

        internal static void SetScene(GameObject go, SceneData sd)
        {
            go.sceneData = sd;
            foreach (var c in go.transform.children) SetScene(c.gameObject, sd);
        }

        internal static Object Create(Type type, GameObject owner)
        {
            var o = (Object)Activator.CreateInstance(type, true);
            if (type.Assembly != typeof(Object).Assembly) Object.FillDefaults(o, 0);
            return o;
        }

        static readonly Dictionary<(Type, string), MethodInfo> calls = new Dictionary<(Type, string), MethodInfo>();
        static readonly Dictionary<(Type, string), MethodInfo[]> messages = new Dictionary<(Type, string), MethodInfo[]>();
        const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        // The instance method of that name taking that many parameters (none by default), private or inherited, or null.
        static MethodInfo Method(Type type, string name, int arity = 0)
        {
            if (calls.TryGetValue((type, name), out var m)) return m;
            for (var t = type; t != null && m == null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
                foreach (var mi in t.GetMethods(All))
                    if (mi.Name == name && mi.GetParameters().Length == arity && !mi.IsGenericMethodDefinition) { m = mi; break; }
            return calls[(type, name)] = m;
        }

        static object Invoke(object target, MethodInfo m, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (Exception e) { Debug.LogException(e); }
            return null;
        }

        internal static object Message(object target, string name)
        {
            var m = Method(target.GetType(), name);
            return m == null ? null : Invoke(target, m, null);
        }

        static bool RunStarts()
        {
            bool any = false;
            foreach (var mb in behaviours.ToArray())
            {
                if (mb.started || !mb.enabledCalled || mb.destroyed) continue;
                mb.started = any = true;
                if (Message(mb, "Start") is IEnumerator e && Object.Alive(mb) && mb.gameObject.activeInHierarchy) mb.StartCoroutine(e);
            }
            return any;
        }

        static void Each(string name)
        {
            foreach (var mb in behaviours.ToArray())
            {
                if (!mb.started || !mb.enabledCalled || mb.destroyed) continue;
                var m = Method(mb.GetType(), name);
                if (m != null) Invoke(mb, m, null);
            }
        }

        // After drawing, each enabled camera on an active object passes its image through the OnRenderImage of its enabled
        // scripts in component order, each destination the next source; the last writes the camera's target (null: the
        // screen). The textures are placeholders: nothing is drawn.
        static void RenderImages()
        {
            foreach (var cam in Object.FindObjectsOfType<Camera>())
            {
                if (!cam.enabled) continue;
                var effects = cam.gameObject.comps.FindAll(c => c is MonoBehaviour mb && mb.enabledCalled && !mb.destroyed && Method(mb.GetType(), "OnRenderImage", 2) != null);
                var source = new RenderTexture(Screen.width, Screen.height, 24);
                for (int i = 0; i < effects.Count; i++)
                {
                    var dest = i == effects.Count - 1 ? cam.targetTexture : new RenderTexture(source.width, source.height, 0);
                    Invoke(effects[i], Method(effects[i].GetType(), "OnRenderImage", 2), new object[] { source, dest });
                    source = dest;
                }
            }
        }

        static void RunInvokes()
        {
            foreach (var mb in behaviours.ToArray())
            {
                if (mb.invokes.Count == 0) continue;
                foreach (var inv in mb.invokes.ToArray())
                {
                    if (mb.destroyed || inv.due > time + 1e-5f) continue;
                    int i = mb.invokes.IndexOf(inv);
                    if (i < 0) continue;
                    mb.invokes.RemoveAt(i);
                    if (inv.repeat > 0) mb.invokes.Add((inv.name, inv.due + inv.repeat, inv.repeat));
                    var m = Method(mb.GetType(), inv.name);
                    if (m == null) Debug.LogError("Trying to Invoke method: " + mb.GetType().Name + "." + inv.name + " couldn't be called.");
                    else Invoke(mb, m, null);
                }
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var c in coroutines.ToArray())
                if (c.Ready(endOfFrame)) c.Step();
        }

        static void FlushDestroy()
        {
            for (int guard = 0; guard < 10; guard++)
            {
                var now = destroyQueue.FindAll(e => e.due <= time + 1e-5f);
                if (now.Count == 0) break;
                destroyQueue.RemoveAll(e => e.due <= time + 1e-5f);
                foreach (var e in now) DoDestroy(e.obj);
            }
            Purge();
        }

        static void Purge()
        {
            objects.RemoveAll(o => o.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
        }

        internal static void DoDestroy(Object o)
        {
            if (!Object.Alive(o)) return;
            if (o is GameObject go)
            {
                if (go.sceneData != null && go.activeInHierarchy) Deactivate(go);
                DestroyTree(go);
                go.transform.SetParentRaw(null);
            }
            else if (o is Transform) Debug.LogError("Destroying the transform component is not allowed.");
            else if (o is Component c)
            {
                if (c is MonoBehaviour mb) { Disable(mb); Kill(mb); }
                c.destroyed = true;
                c.gameObject.comps.Remove(c);
            }
            else
            {
                if (o is ScriptableObject) { Message(o, "OnDisable"); Message(o, "OnDestroy"); }
                o.destroyed = true;
            }
            if (!inFrame) Purge();
        }

        static void DestroyTree(GameObject go)
        {
            foreach (var ch in go.transform.children.ToArray()) DestroyTree(ch.gameObject);
            foreach (var c in go.comps.ToArray())
            {
                if (c is MonoBehaviour mb) Kill(mb);
                c.destroyed = true;
            }
            go.destroyed = true;
        }

        static void Kill(MonoBehaviour mb)
        {
            if (mb.destroyed) return;
            if (mb.awoken) Message(mb, "OnDestroy");
            mb.destroyed = true;
            mb.invokes.Clear();
            StopCoroutines(mb);
        }

        static void StopCoroutines(MonoBehaviour mb)
        {
            foreach (var c in coroutines.ToArray()) if (c.owner == mb) c.Stop();
        }

        internal static void Wake(MonoBehaviour mb)
        {
            var go = mb.gameObject;
            if (building > 0) { pendingWake.Add(go); return; }
            if (mb.destroyed || !go.InScene || !go.activeInHierarchy) return;
            if (!mb.awoken) { mb.awoken = true; Message(mb, "Awake"); }
            if (mb.on && !mb.enabledCalled && !mb.destroyed && go.activeInHierarchy)
            {
                mb.enabledCalled = true;
                Message(mb, "OnEnable");
            }
        }

        internal static void Disable(MonoBehaviour mb)
        {
            if (!mb.enabledCalled) return;
            mb.enabledCalled = false;
            Message(mb, "OnDisable");
        }

        // Runs Awake/OnEnable on a hierarchy that became active in a loaded scene.
        internal static void Activate(GameObject go)
        {
            if (building > 0) { pendingWake.Add(go); return; }
            if (!go.InScene || !go.activeInHierarchy) return;
            foreach (var c in go.comps.ToArray())
            {
                if (c is MonoBehaviour mb) Wake(mb);
                if (!go.activeInHierarchy || go.destroyed) return;
            }
            foreach (var ch in go.transform.children.ToArray())
                if (ch.gameObject.active) Activate(ch.gameObject);
        }

        // Runs OnDisable and stops coroutines on a hierarchy that was active and no longer is.
        internal static void Deactivate(GameObject go)
        {
            foreach (var c in go.comps.ToArray())
                if (c is MonoBehaviour mb) { Disable(mb); StopCoroutines(mb); }
            foreach (var ch in go.transform.children.ToArray())
                if (ch.gameObject.active) Deactivate(ch.gameObject);
        }

        static void WakePending()
        {
            var list = pendingWake.ToArray();
            pendingWake.Clear();
            foreach (var go in list) if (!go.destroyed && go.activeInHierarchy) Activate(go);
        }

        internal static List<Object> FindAll(Type type)
        {
            var r = new List<Object>();
            foreach (var go in objects)
            {
                if (!go.InScene || !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) r.Add(go);
                foreach (var c in go.comps) if (!c.destroyed && type.IsInstanceOfType(c)) r.Add(c);
            }
            return r;
        }

        // SendMessage (dir 0), BroadcastMessage (1: with descendants).
        internal static void Send(GameObject go, string name, object arg, bool hasArg, SendMessageOptions options, int dir)
        {
            var targets = new List<GameObject>();
            Collect(go, dir > 0, targets);
            bool any = false;
            foreach (var g in targets)
            {
                if (g.destroyed || !g.activeInHierarchy) continue;
                foreach (var c in g.comps.ToArray())
                {
                    if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
                    var m = Pick(mb.GetType(), name, arg, hasArg, out var args);
                    if (m == null) continue;
                    any = true;
                    Invoke(mb, m, args);
                }
            }
            if (!any && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + name + " has no receiver!");
        }

        static void Collect(GameObject go, bool down, List<GameObject> r)
        {
            r.Add(go);
            if (down) foreach (var ch in go.transform.children) Collect(ch.gameObject, true, r);
        }

        static MethodInfo Pick(Type type, string name, object arg, bool hasArg, out object[] args)
        {
            args = null;
            if (!messages.TryGetValue((type, name), out var ms))
            {
                var l = new List<MethodInfo>();
                for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                    foreach (var mi in t.GetMethods(All))
                        if (mi.Name == name && mi.GetParameters().Length <= 1 && !mi.IsGenericMethodDefinition) l.Add(mi);
                messages[(type, name)] = ms = l.ToArray();
            }
            if (hasArg)
                foreach (var m in ms)
                {
                    var ps = m.GetParameters();
                    if (ps.Length != 1) continue;
                    var pt = ps[0].ParameterType;
                    if (arg == null ? !pt.IsValueType || Nullable.GetUnderlyingType(pt) != null : pt.IsInstanceOfType(arg))
                    { args = new[] { arg }; return m; }
                    if (arg != null && pt.IsPrimitive && arg.GetType().IsPrimitive)
                    { args = new[] { Convert.ChangeType(arg, pt) }; return m; }
                }
            foreach (var m in ms) if (m.GetParameters().Length == 0) return m;
            return null;
        }

        // ---- scenes ----

        internal static Reg Lookup(string name)
        {
            var r = registry.Find(x => x.name == name);
            if (r == null) Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
            return r;
        }

        internal static Reg Lookup(int index)
        {
            var r = registry.Find(x => x.index == index);
            if (r == null) Debug.LogError("Scene with build index: " + index + " couldn't be loaded because it has not been added to the build settings.");
            return r;
        }

        internal static AsyncOperation QueueLoad(Reg r, LoadSceneMode mode, bool async)
        {
            if (r == null) return null;
            var op = new AsyncOperation();
            op.onActivate = () => DoLoad(r, mode);
            pending.Add(new Pending { op = op, due = frames + (inFrame ? 1 : 0) + (async ? 1 : 0) });
            return op;
        }

        internal static AsyncOperation QueueUnload(SceneData sd)
        {
            // Only a null or already-unloaded scene is refused here. Unlike Unload, the queued
            // unload does not refuse the last loaded scene, which Unity rejects with an error;
            // unloading it leaves active null.
            if (sd == null || !sd.loaded) { Debug.LogError("Scene to unload is invalid"); return null; }
            var op = new AsyncOperation();
            op.onActivate = () => { if (sd.loaded) UnloadNow(sd); };
            pending.Add(new Pending { op = op, due = frames + (inFrame ? 1 : 0) });
            return op;
        }

        internal static bool Unload(SceneData sd)
        {
            if (sd == null || !sd.loaded) { Debug.LogError("Scene to unload is invalid"); return false; }
            if (scenes.Count <= 1) { Debug.LogError("Unloading the last loaded scene is not supported."); return false; }
            UnloadNow(sd);
            return true;
        }

        static void UnloadNow(SceneData sd)
        {
            foreach (var go in objects.ToArray())
                if (go.sceneData == sd && !go.destroyed && go.transform.parentT == null) DoDestroy(go);
            sd.loaded = false;
            scenes.Remove(sd);
            if (active == sd) active = scenes.Count > 0 ? scenes[0] : null;
            Purge();
            SceneManager.RaiseUnloaded(new Scene(sd));
        }

        static void DoLoad(Reg r, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
                foreach (var s in scenes.ToArray()) UnloadNow(s);
            var sd = new SceneData { name = r.name, buildIndex = r.index, loaded = true };
            scenes.Add(sd);
            // Making the new scene active here raises no activeSceneChanged event. Unity raises
            // that event when a Single load replaces the active scene.
            if (mode == LoadSceneMode.Single || active == null) { active = sd; levelLoadTime = time; }
            var prev = buildScene;
            buildScene = sd; building++;
            try { r.build?.Invoke(); }
            catch (Exception e) { Debug.LogException(e); }
            finally { building--; buildScene = prev; }
            if (building == 0) WakePending();
            try { SceneManager.RaiseLoaded(new Scene(sd), mode); }
            catch (Exception e) { Debug.LogException(e); }
        }
    }
}
