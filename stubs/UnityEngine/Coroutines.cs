// Stand-in for Unity's coroutine types: YieldInstruction, WaitForSeconds, WaitForEndOfFrame, Coroutine, AsyncOperation.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator root;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        object wait;          // what the coroutine is waiting for
        float until;          // WaitForSeconds end (scaled) or realtime end
        int frame;            // frame in which it last yielded
        readonly List<Coroutine> waiters = new List<Coroutine>();

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; root = routine; stack.Push(routine); }

        internal void Stop()
        {
            if (done) return;
            done = true;
            StandIn.coroutines.Remove(this);
            foreach (var w in waiters.ToArray()) if (!w.done) w.Step();
        }

        // Whether it may resume now; endOfFrame: the WaitForEndOfFrame phase.
        internal bool Ready(bool endOfFrame)
        {
            if (done) return false;
            if (wait is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame || Time.frameCount <= frame) return false;
            switch (wait)
            {
                case WaitForSeconds _: return StandIn.time >= until - 1e-5f;
                case Coroutine c: return c.done;
                case AsyncOperation op: return op.isDone;
                // WaitForFixedUpdate and null both land here, so both resume on the next frame's
                // ordinary pass; Unity resumes a WaitForFixedUpdate after the next fixed physics
                // step instead.
                default: return true;
            }
        }

        internal void Step()
        {
            while (!done)
            {
                if (!Object.Alive(owner) || !owner.gameObject.activeInHierarchy) { Stop(); return; }
                var top = stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e, owner); Stop(); return; }
                if (done) return;
                if (!more)
                {
                    stack.Pop();
                    if (stack.Count == 0) { Stop(); return; }
                    continue;
                }
                var y = top.Current;
                if (y is IEnumerator nested) { stack.Push(nested); continue; }
                wait = y; frame = Time.frameCount;
                if (y is WaitForSeconds ws) until = StandIn.time + ws.seconds;
                else if (y is Coroutine c)
                {
                    if (c.done) continue;
                    c.waiters.Add(this);
                }
                else if (y is AsyncOperation op && op.isDone) continue;
                return;
            }
        }
    }

    /// <summary>
    /// Only isDone and completed exist here; Unity's AsyncOperation also has progress,
    /// allowSceneActivation and priority.
    /// </summary>
    public class AsyncOperation : YieldInstruction
    {
        Action<AsyncOperation> done;
        internal Action onActivate;
        public bool isDone { get; private set; }
        public event Action<AsyncOperation> completed
        {
            add { if (isDone) value?.Invoke(this); else done += value; }
            remove { done -= value; }
        }
        // Called by the loop when the operation is due.
        internal void Finish()
        {
            if (isDone) return;
            onActivate?.Invoke();
            isDone = true;
            var d = done; done = null;
            if (d != null)
                foreach (Action<AsyncOperation> h in d.GetInvocationList())
                    try { h(this); } catch (Exception e) { Debug.LogException(e); }
        }
    }
}
