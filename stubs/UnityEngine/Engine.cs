// Stand-in for the Unity engine (headless, deterministic): the internal core — object registry, lifecycle, message calls, coroutines, Invoke timers, Destroy queue and the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Engine
    {
        /// <summary>
        /// Every frame advances time by exactly this step, so this stub's clock is fixed-rate and
        /// deterministic. In Unity, the frame's delta comes from real elapsed time.
        /// </summary>
        internal const float FrameTime = 1f / 60f;

        static readonly List<GameObject> s_objects = new List<GameObject>();
        static readonly List<Behaviour> s_behaviours = new List<Behaviour>();
        internal static readonly List<Collider> s_colliders = new List<Collider>();

        internal static int s_templateDepth;
        internal static bool BuildingTemplate => s_templateDepth > 0;
        static int s_buildDepth;
        static readonly List<Behaviour> s_deferred = new List<Behaviour>();

        internal static int s_frameCount;
        internal static double s_time;

        // ---- registry ----
        internal static void Register(GameObject go) => s_objects.Add(go);
        internal static void Register(Component c)
        {
            if (c is Behaviour b) s_behaviours.Add(b);
            if (c is Collider col) s_colliders.Add(col);
        }
        internal static IEnumerable<GameObject> LiveObjects()
        {
            for (int i = 0; i < s_objects.Count; i++)
                if (!s_objects[i].m_destroyed) yield return s_objects[i];
        }
        internal static IEnumerable<T> Live<T>() where T : Behaviour
        {
            for (int i = 0; i < s_behaviours.Count; i++)
                if (s_behaviours[i] is T t && !t.m_destroyed) yield return t;
        }

        // ---- lifecycle ----
        internal static void ComponentCreated(Component c)
        {
            if (c.m_gameObject.m_isTemplate || !(c is Behaviour b)) return;
            if (s_buildDepth > 0) { b.m_deferred = true; s_deferred.Add(b); }
            else Refresh(b);
        }

        /// <summary>Brings a behaviour's Awake/OnEnable/OnDisable state in line with its object's activity and enabled flag.</summary>
        internal static void Refresh(Behaviour b)
        {
            if (b.m_destroyed || b.m_deferred || b.m_gameObject.m_isTemplate) return;
            var go = b.m_gameObject;
            bool active = go.activeInHierarchy;
            if (active && !b.m_awoken)
            {
                b.m_awoken = true;
                b.EngineAwake();
                if (b.m_destroyed) return;
                active = go.activeInHierarchy;
            }
            bool want = active && b.m_enabled && b.m_awoken;
            if (want && !b.m_onEnabled) { b.m_onEnabled = true; b.EngineEnable(); }
            else if (!want && b.m_onEnabled) { b.m_onEnabled = false; b.EngineDisable(); }
            if (!go.activeInHierarchy && b is MonoBehaviour mb) StopCoroutines(mb, c => true);
        }

        internal static void RefreshHierarchy(GameObject root)
        {
            foreach (var go in root.Descendants(true))
                foreach (var c in go.m_components.ToArray())
                    if (c is Behaviour b) Refresh(b);
        }

        internal static void BuildScene(Action build)
        {
            s_buildDepth++;
            try { build(); }
            finally { s_buildDepth--; }
            if (s_buildDepth > 0) return;
            var list = s_deferred.ToArray();
            s_deferred.Clear();
            foreach (var b in list) b.m_deferred = false;
            foreach (var b in list) Refresh(b);
        }

        // ---- message calls ----
        static readonly Dictionary<MethodInfo, int> s_paramCounts = new Dictionary<MethodInfo, int>();
        /// <summary>Calls a message method; an exception is logged as Unity does and does not stop the loop.</summary>
        internal static object Call(MonoBehaviour b, MethodInfo m, object arg = null)
        {
            if (m == null) return null;
            if (!s_paramCounts.TryGetValue(m, out int n)) s_paramCounts[m] = n = m.GetParameters().Length;
            try { return m.Invoke(b, BindingFlags.DoNotWrapExceptions, null, n == 1 ? new[] { arg } : null, null); }
            catch (Exception e) { Debug.LogException(e); return null; }
        }

        /// <summary>A message to every awoken behaviour (only those on active objects unless toAll).</summary>
        internal static void Broadcast(Func<Messages, MethodInfo> pick, object arg, bool toAll = false)
        {
            foreach (var mb in Live<MonoBehaviour>().ToArray())
                if (mb.m_awoken && !mb.m_destroyed && (toAll || mb.gameObject.activeInHierarchy)) Call(mb, pick(mb.Msgs), arg);
        }

        // ---- Invoke ----
        sealed class InvokeEntry { public MonoBehaviour owner; public string name; public double due; public long seq; }
        static readonly List<InvokeEntry> s_invokes = new List<InvokeEntry>();
        static long s_invokeSeq;

        internal static void AddInvoke(MonoBehaviour owner, string name, float time)
            => s_invokes.Add(new InvokeEntry { owner = owner, name = name, due = s_time + time, seq = s_invokeSeq++ });
        internal static void CancelInvoke(MonoBehaviour owner, string name)
            => s_invokes.RemoveAll(e => e.owner == (object)owner && (name == null || e.name == name));

        static void RunInvokes()
        {
            var due = s_invokes.Where(e => e.due <= s_time + 1e-6).OrderBy(e => e.due).ThenBy(e => e.seq).ToList();
            foreach (var e in due)
            {
                if (!s_invokes.Remove(e) || e.owner.m_destroyed) continue;
                // Find also accepts a one-parameter method, which Call then invokes with a null
                // argument. Unity's Invoke calls only methods without parameters.
                var m = Messages.Find(e.owner.GetType(), e.name);
                if (m == null) Debug.LogError($"Trying to Invoke method: {e.owner.GetType().Name}.{e.name} couldn't be called.");
                else Call(e.owner, m);
            }
        }

        // ---- coroutines ----
        static readonly List<Coroutine> s_coroutines = new List<Coroutine>();

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            if (routine == null) { Debug.LogError("StartCoroutine: routine is null"); return null; }
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{owner.name}' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, routine = routine, methodName = name };
            s_coroutines.Add(c);
            Advance(c);
            return c;
        }

        static void Advance(Coroutine c)
        {
            if (c.done) return;
            bool more;
            try { more = c.routine.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); more = false; }
            if (c.done) return;
            if (!more) { End(c); return; }
            c.yieldFrame = s_frameCount;
            c.waitFor = null; c.waitOp = null;
            switch (c.routine.Current)
            {
                case WaitForSeconds w: c.wait = Coroutine.Wait.Seconds; c.resumeAt = s_time + w.m_Seconds; break;
                case WaitForEndOfFrame _: c.wait = Coroutine.Wait.EndOfFrame; break;
                case Coroutine other when !other.done: c.wait = Coroutine.Wait.Coroutine; c.waitFor = other; break;
                case AsyncOperation op: c.wait = Coroutine.Wait.Operation; c.waitOp = op; break;
                case IEnumerator nested:
                    var child = StartCoroutine(c.owner, nested, null);
                    if (child != null && !child.done) { c.wait = Coroutine.Wait.Coroutine; c.waitFor = child; }
                    else c.wait = Coroutine.Wait.NextFrame;
                    break;
                default: c.wait = Coroutine.Wait.NextFrame; break;
            }
        }

        /// <summary>Ends a coroutine; coroutines waiting on it resume now (finished) or next frame (stopped).</summary>
        static void End(Coroutine c, bool stopped = false)
        {
            c.done = true;
            s_coroutines.Remove(c);
            foreach (var w in s_coroutines.ToArray())
                if (!w.done && w.wait == Coroutine.Wait.Coroutine && w.waitFor == c)
                {
                    if (stopped || w.owner.m_destroyed) { w.wait = Coroutine.Wait.NextFrame; w.waitFor = null; }
                    else Advance(w);
                }
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> match)
        {
            List<Coroutine> hit = null;
            foreach (var c in s_coroutines)
                if (c.owner == (object)owner && !c.done && match(c)) (hit ??= new List<Coroutine>()).Add(c);
            if (hit != null) foreach (var c in hit) End(c, true);
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var c in s_coroutines.ToArray())
            {
                if (c.done) continue;
                if (c.owner.m_destroyed) { End(c, true); continue; }
                bool go;
                if (endOfFrame) go = c.wait == Coroutine.Wait.EndOfFrame;
                else if (c.yieldFrame >= s_frameCount) go = false;
                else switch (c.wait)
                {
                    case Coroutine.Wait.NextFrame: go = true; break;
                    case Coroutine.Wait.Seconds: go = s_time >= c.resumeAt - 1e-6; break;
                    case Coroutine.Wait.Operation: go = c.waitOp.isDone; break;
                    default: go = false; break;
                }
                if (go) Advance(c);
            }
        }

        // ---- destruction ----
        static readonly List<(Object obj, double due)> s_pendingDestroy = new List<(Object, double)>();
        static bool s_dirty;

        internal static void ScheduleDestroy(Object obj, float t) => s_pendingDestroy.Add((obj, s_time + t));

        static void RunDestroys()
        {
            if (s_pendingDestroy.Count == 0) return;
            var due = s_pendingDestroy.Where(p => p.due <= s_time + 1e-6).ToList();
            s_pendingDestroy.RemoveAll(p => p.due <= s_time + 1e-6);
            foreach (var p in due) DestroyNow(p.obj);
        }

        internal static void DestroyNow(Object o)
        {
            if (o.m_destroyed) return;
            switch (o)
            {
                case GameObject go: DestroyGameObject(go); break;
                case Transform _: Debug.LogError("Destroying the Transform component is not allowed; destroy the GameObject instead."); break;
                case Component c:
                    if (c is Behaviour b)
                    {
                        if (b.m_onEnabled) { b.m_onEnabled = false; b.EngineDisable(); }
                        if (b.m_awoken) b.EngineDestroy();
                        if (b is MonoBehaviour mb) { StopCoroutines(mb, x => true); CancelInvoke(mb, null); }
                    }
                    c.m_destroyed = true;
                    c.m_gameObject.m_components.Remove(c);
                    s_dirty = true;
                    break;
                default: o.m_destroyed = true; break;
            }
        }

        static void DestroyGameObject(GameObject root)
        {
            var all = root.Descendants(true);
            foreach (var go in all)
                foreach (var c in go.m_components.ToArray())
                    if (c is Behaviour b && b.m_onEnabled && !b.m_destroyed) { b.m_onEnabled = false; b.EngineDisable(); }
            foreach (var go in all)
                foreach (var c in go.m_components.ToArray())
                    if (c is Behaviour b && b.m_awoken && !b.m_destroyed) b.EngineDestroy();
            foreach (var go in root.Descendants(true))
            {
                foreach (var c in go.m_components)
                {
                    c.m_destroyed = true;
                    if (c is MonoBehaviour mb) { StopCoroutines(mb, x => true); CancelInvoke(mb, null); }
                }
                go.m_destroyed = true;
            }
            root.transform.SetParentRaw(null);
            s_dirty = true;
        }

        // ---- scenes ----
        static readonly List<(int index, AsyncOperation op)> s_sceneRequests = new List<(int, AsyncOperation)>();

        internal static AsyncOperation RequestScene(int index)
        {
            var op = new AsyncOperation();
            s_sceneRequests.Add((index, op));
            return op;
        }

        static void LoadRequestedScenes()
        {
            while (s_sceneRequests.Count > 0)
            {
                var (index, op) = s_sceneRequests[0];
                s_sceneRequests.RemoveAt(0);
                foreach (var go in LiveObjects().ToList())
                    if (!go.m_destroyed && go.transform.parent == null && !go.m_dontDestroyOnLoad) DestroyNow(go);
                BuildScene(() => EngineHost.SceneLoader?.Invoke(index));
                // A requested load finishes in one step at the start of the next frame, so
                // progress jumps straight to 1. Unity's asynchronous loading can spread over
                // several frames.
                op.m_progress = 1f;
                op.m_isDone = true;
            }
        }

        // ---- the frame ----
        internal static readonly List<Action> s_nextFrame = new List<Action>();
        internal static Action s_frameTick;

        internal static void Step()
        {
            s_frameCount++;
            s_time += FrameTime;
            Input.BeginFrame();
            LoadRequestedScenes();
            if (s_nextFrame.Count > 0)
            {
                var later = s_nextFrame.ToArray();
                s_nextFrame.Clear();
                foreach (var a in later)
                    try { a(); } catch (Exception e) { Debug.LogException(e); }
            }

            for (int pass = 0; pass < 8; pass++)
            {
                bool any = false;
                foreach (var mb in Live<MonoBehaviour>().ToArray())
                {
                    if (!mb.m_onEnabled || mb.m_started || mb.m_destroyed) continue;
                    mb.m_started = true;
                    any = true;
                    if (Call(mb, mb.Msgs.Start) is IEnumerator routine) StartCoroutine(mb, routine, null);
                }
                if (!any) break;
            }
            RunPhase(m => m.Update);
            RunCoroutines(false);
            RunInvokes();
            if (s_frameTick != null)
                foreach (Action tick in s_frameTick.GetInvocationList())
                    try { tick(); } catch (Exception e) { Debug.LogException(e); }
            // FixedUpdate and the physics step run exactly once per frame here, after Update,
            // coroutines and Invokes. Unity runs them zero or more times per frame, before Update.
            RunPhase(m => m.FixedUpdate);
            Physics.Simulate();
            RunPhase(m => m.LateUpdate);
            RunCoroutines(true);
            RunDestroys();
            if (s_dirty)
            {
                s_dirty = false;
                s_objects.RemoveAll(o => o.m_destroyed);
                s_behaviours.RemoveAll(o => o.m_destroyed);
                s_colliders.RemoveAll(o => o.m_destroyed);
            }
        }

        static void RunPhase(Func<Messages, MethodInfo> pick)
        {
            foreach (var mb in Live<MonoBehaviour>().ToArray())
            {
                var m = pick(mb.Msgs);
                if (m != null && mb.m_started && mb.m_onEnabled && !mb.m_destroyed) Call(mb, m);
            }
        }
    }
}
