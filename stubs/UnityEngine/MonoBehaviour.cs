// Stand-in for UnityEngine.MonoBehaviour: Invoke by name, coroutines, print; callbacks are driven by StandIn.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, enabledCalled, started;
        internal readonly List<(string name, float due, float repeat)> invokes = new List<(string, float, float)>();


        public void Invoke(string methodName, float time) => invokes.Add((methodName, StandIn.time + time, -1f));

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) { Debug.LogError("StartCoroutine: routine is null"); return null; }
            if (!gameObject.activeInHierarchy || destroyed)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var c = new Coroutine(this, routine);
            StandIn.coroutines.Add(c);
            c.Step();
            return c;
        }
        public void StopCoroutine(Coroutine routine)
        {
            if (routine == null) throw new System.NullReferenceException("routine is null");
            routine.Stop();
        }
        public void StopCoroutine(IEnumerator routine)
        {
            foreach (var c in StandIn.coroutines.ToArray()) if (c.owner == this && c.root == routine) c.Stop();
        }
        public void StopAllCoroutines()
        {
            foreach (var c in StandIn.coroutines.ToArray()) if (c.owner == this) c.Stop();
        }

        public static void print(object message) => Debug.Log(message);
    }
}
