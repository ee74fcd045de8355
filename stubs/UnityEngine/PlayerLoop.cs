// Stand-in for Unity's player loop: Start, Update, LateUpdate, coroutines, Invoke, deferred Destroy and scene loads,
// stepped by the host in real time or by a test with a fixed time step.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction { internal readonly float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }
    public sealed class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly float until;
        public WaitForSecondsRealtime(float time) { until = Time.realtimeSinceStartup + time; }
        public override bool keepWaiting { get { return Time.realtimeSinceStartup < until; } }
    }
    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return !predicate(); } }
    }
    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return predicate(); } }
    }
    public class AsyncOperation : YieldInstruction
    {
        bool done;
        public bool isDone { get { return done; } }
        public float progress { get; protected set; }
        public bool allowSceneActivation { get; set; } = true;
        public int priority { get; set; }
        /// <summary>
        /// A handler added after Complete has run is never called in this stub; Unity calls such a
        /// handler at once.
        /// </summary>
        public event Action<AsyncOperation> completed;
        protected internal void Complete()
        {
            if (done) return;
            done = true; progress = 1f;
            completed?.Invoke(this);
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal readonly IEnumerator Root;
        internal string methodName;
        internal object waitingOn;
        internal float resumeAt;
        internal int yieldFrame;
        internal bool finished;
        internal Coroutine(MonoBehaviour owner, IEnumerator routine, bool finished = false)
        {
            this.owner = owner; Root = routine; stack.Push(routine); this.finished = finished;
        }
    }

    /// <summary>The loop. The host or a test sets the root folder, registers scene builders and steps or runs it.</summary>
    public static class PlayerLoop
    {
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly List<(Object obj, float at)> destroyQueue = new List<(Object, float)>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methodCache = new Dictionary<(Type, string, int), MethodInfo>();
        static readonly LoopContext context = new LoopContext();
        internal static Action pendingSceneLoad;
        internal static bool quitRequested;

        class InvokeEntry { public MonoBehaviour owner; public string name; public float at; public float repeat; }

        sealed class LoopContext : SynchronizationContext
        {
            public readonly ConcurrentQueue<(SendOrPostCallback, object)> queue = new ConcurrentQueue<(SendOrPostCallback, object)>();
            public override void Post(SendOrPostCallback d, object state) { queue.Enqueue((d, state)); }
            /// <summary>
            /// Send only queues the callback and returns without waiting, the same as Post; Unity's
            /// context runs a Send from the main thread at once and makes another thread wait until
            /// it has run.
            /// </summary>
            public override void Send(SendOrPostCallback d, object state) { queue.Enqueue((d, state)); }
            public override SynchronizationContext CreateCopy() { return this; }
        }

        /// <summary>True once Application.Quit has been called.</summary>
        public static bool QuitRequested { get { return quitRequested; } }

        /// <summary>Sets the root folder (Data, Data/StreamingAssets, Persistent under it) and clears every object, scene and timer.</summary>
        public static void Reset(string root)
        {
            foreach (var go in GameObject.All.ToList()) if (go.transform.parent == null) go.DestroyNow();
            GameObject.All.Clear();
            behaviours.Clear(); coroutines.Clear(); invokes.Clear(); destroyQueue.Clear();
            while (context.queue.TryDequeue(out _)) { }
            pendingSceneLoad = null; quitRequested = false;
            Application.SetRoot(root);
            Time.Reset();
            PlayerPrefs.Reload();
            SceneManager.Reset();
            Resources.Reset();
            XR.InputTracking.Reset();
            SynchronizationContext.SetSynchronizationContext(context);
        }

        /// <summary>Runs frames in real time until Application.Quit, or for the given seconds when above 0.</summary>
        public static void Run(float seconds = 0f, float frameTime = 1f / 60f)
        {
            var clock = System.Diagnostics.Stopwatch.StartNew();
            double last = 0;
            while (!quitRequested && (seconds <= 0f || clock.Elapsed.TotalSeconds < seconds))
            {
                double now = clock.Elapsed.TotalSeconds;
                Step((float)Math.Max(now - last, 1e-4));
                last = now;
                double wait = frameTime - (clock.Elapsed.TotalSeconds - now);
                if (wait > 0) Thread.Sleep(TimeSpan.FromSeconds(wait));
            }
        }

        /// <summary>Steps the loop by frames of a fixed time until the seconds have passed or the predicate holds.</summary>
        public static void Advance(float seconds, float dt = 0.02f)
        {
            for (float t = 0; t < seconds - 1e-6f && !quitRequested; t += dt) Step(dt);
        }
        public static bool StepUntil(Func<bool> done, float maxSeconds, float dt = 0.02f)
        {
            for (float t = 0; t < maxSeconds && !quitRequested; t += dt)
            {
                if (done()) return true;
                Step(dt);
                if (maxSeconds > 1f && t > 0.5f) Thread.Sleep(1);
            }
            return done();
        }

        /// <summary>One frame: timers, Start, Update, coroutines, LateUpdate, end of frame, destroys and scene loads.</summary>
        public static void Step(float dt)
        {
            if (SynchronizationContext.Current != context) SynchronizationContext.SetSynchronizationContext(context);
            Time.Advance(dt);
            inFrame = true;
            try { Frame(); } finally { inFrame = false; }
        }
        /// <summary>True while a frame runs; input fed between frames belongs to the next one.</summary>
        internal static bool inFrame;

        static void Frame()
        {
            RunPosted();
            // A behaviour switched off or destroyed earlier in the frame is skipped, as in Unity.
            foreach (var m in Live()) if (!m.started && m.isActiveAndEnabled) { m.started = true; var r = CallMessage(m, "Start", null); if (r is IEnumerator e) StartCoroutine(m, e); }
            // FixedUpdate runs exactly once per frame, whatever dt is; Unity runs it on a fixed
            // time step, so a frame may have none or several.
            foreach (var m in Live()) if (m.started && m.isActiveAndEnabled) CallMessage(m, "FixedUpdate", null);
            Physics.SendTriggerMessages();
            foreach (var m in Live()) if (m.started && m.isActiveAndEnabled) CallMessage(m, "Update", null);
            RunInvokes();
            ResumeCoroutines(false);
            RunPosted();
            foreach (var m in Live()) if (m.started && m.isActiveAndEnabled) CallMessage(m, "LateUpdate", null);
            ResumeCoroutines(true);
            RunDestroys();
            if (pendingSceneLoad != null) { var load = pendingSceneLoad; pendingSceneLoad = null; load(); }
        }

        static List<MonoBehaviour> Live()
        {
            behaviours.RemoveAll(b => b.destroyed);
            return behaviours.Where(b => b.isActiveAndEnabled).ToList();
        }

        static void RunPosted()
        {
            int n = context.queue.Count;
            while (n-- > 0 && context.queue.TryDequeue(out var item))
            {
                try { item.Item1(item.Item2); } catch (Exception e) { Debug.LogException(e); }
            }
        }

        internal static void Register(MonoBehaviour m) { if (!behaviours.Contains(m)) behaviours.Add(m); }

        internal static MethodInfo FindMethod(Type type, string name, int args)
        {
            var key = (type, name, args);
            if (methodCache.TryGetValue(key, out var found)) return found;
            for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(mi => mi.Name == name && mi.GetParameters().Length == args);
                if (found != null) break;
            }
            methodCache[key] = found;
            return found;
        }

        /// <summary>Calls a message by name, private ones too; an exception is logged and the loop goes on, as in Unity.</summary>
        internal static object CallMessage(MonoBehaviour m, string name, object arg)
        {
            var mi = FindMethod(m.GetType(), name, arg == null ? 0 : 1) ?? (arg == null ? null : FindMethod(m.GetType(), name, 0));
            if (mi == null) return null;
            try { return mi.Invoke(m, mi.GetParameters().Length == 0 ? null : new[] { arg }); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); return null; }
        }

        // ---- Invoke ----
        internal static void AddInvoke(MonoBehaviour m, string name, float time, float repeat)
        {
            if (FindMethod(m.GetType(), name, 0) == null) { Debug.LogError("Trying to Invoke method: " + m.GetType().Name + "." + name + " couldn't be called."); return; }
            invokes.Add(new InvokeEntry { owner = m, name = name, at = Time.time + Math.Max(0f, time), repeat = repeat });
        }
        internal static void CancelInvoke(MonoBehaviour m, string name) { invokes.RemoveAll(i => i.owner == (object)m && (name == null || i.name == name)); }
        internal static bool IsInvoking(MonoBehaviour m, string name) { return invokes.Any(i => i.owner == (object)m && (name == null || i.name == name)); }
        static void RunInvokes()
        {
            foreach (var entry in invokes.OrderBy(i => i.at).ToList())
            {
                if (!invokes.Contains(entry)) continue;
                if (entry.owner.destroyed) { invokes.Remove(entry); continue; }
                if (entry.at > Time.time + 1e-5f) continue;
                if (entry.repeat > 0f) entry.at += entry.repeat; else invokes.Remove(entry);
                if (entry.owner.isActiveAndEnabled || entry.repeat <= 0f) CallMessage(entry.owner, entry.name, null);
            }
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine(owner, routine);
            coroutines.Add(c);
            Advance(c);
            return c;
        }
        internal static void StopCoroutine(MonoBehaviour owner, Func<Coroutine, bool> match)
        {
            foreach (var c in coroutines.Where(c => c.owner == (object)owner && match(c)).ToList()) { c.finished = true; coroutines.Remove(c); }
        }
        internal static void StopCoroutinesOf(MonoBehaviour owner) { StopCoroutine(owner, c => true); }

        static bool Waiting(Coroutine c, bool endOfFrame)
        {
            if (c.yieldFrame == Time.frameCount && !(c.waitingOn is WaitForEndOfFrame)) return true;
            switch (c.waitingOn)
            {
                case null: return endOfFrame;
                case WaitForEndOfFrame _: return !endOfFrame;
                case WaitForSeconds _: return Time.time < c.resumeAt - 1e-5f;
                case Coroutine other: return !other.finished;
                case AsyncOperation op: return !op.isDone;
                case CustomYieldInstruction y: return y.keepWaiting;
                // A yielded Task holds the coroutine until it completes; Unity does not know Task
                // and resumes the coroutine on the next frame, as it does for null.
                case System.Threading.Tasks.Task t: return !t.IsCompleted;
                // WaitForFixedUpdate lands here too and resumes after Update like null, whereas
                // Unity resumes it after FixedUpdate.
                default: return endOfFrame;
            }
        }

        static void ResumeCoroutines(bool endOfFrame)
        {
            foreach (var c in coroutines.ToList())
            {
                if (c.finished || !coroutines.Contains(c)) continue;
                if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) { c.finished = true; coroutines.Remove(c); continue; }
                if (Waiting(c, endOfFrame)) continue;
                Advance(c);
            }
        }

        static void Advance(Coroutine c)
        {
            while (c.stack.Count > 0)
            {
                var top = c.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); more = false; c.stack.Clear(); break; }
                if (!more) { c.stack.Pop(); continue; }
                var y = top.Current;
                if (y is IEnumerator nested && !(y is CustomYieldInstruction)) { c.stack.Push(nested); continue; }
                c.waitingOn = y;
                c.yieldFrame = Time.frameCount;
                if (y is WaitForSeconds w) c.resumeAt = Time.time + w.seconds;
                return;
            }
            c.finished = true;
            coroutines.Remove(c);
        }

        // ---- Destroy ----
        internal static void DeferDestroy(Object obj) { destroyQueue.Add((obj, -1f)); }
        internal static void DeferDestroy(Object obj, float delay) { destroyQueue.Add((obj, Time.time + delay)); }
        static void RunDestroys()
        {
            foreach (var item in destroyQueue.ToList())
            {
                if (item.at > Time.time) continue;
                destroyQueue.Remove(item);
                if (item.obj) item.obj.DestroyNow();
            }
        }
    }
}
