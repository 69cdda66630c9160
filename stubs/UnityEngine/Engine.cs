// Stand-in for the Unity player loop, driven by a host. Engine.Step() runs one frame of 1/60 s:
//   1. Wake: Awake (reflection, private included, even on disabled scripts) on every new MonoBehaviour
//      whose GameObject is active in hierarchy, in creation order; then Start on the woken ones that are
//      enabled (disabled ones get Start on the first step they are enabled and active). Repeats until
//      nothing new wakes or starts.
//   2. Fixed steps: scaled dt is accumulated; per 0.02 s: FixedUpdate (Time.deltaTime reads
//      fixedDeltaTime), then the OnTrigger*2D messages (Physics2D.StepTriggers).
//   3. Update on every enabled, started MonoBehaviour of an active object, in creation order.
//   4. Coroutines: resume those waiting on null (a later frame), WaitForSeconds (scaled Time.time
//      reached), a finished Coroutine or nested IEnumerator.
//   5. End of frame: resume those waiting on WaitForEndOfFrame (once per frame).
//   6. Time.time += deltaTime, held keys count down a frame and are released at 0.
// Script exceptions are printed (message + first stack lines) and the loop goes on; a coroutine
// that throws ends. A coroutine ends when its object leaves the active hierarchy or is destroyed.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<BoxCollider2D> colliders = new List<BoxCollider2D>();
        internal static readonly List<Camera> cameras = new List<Camera>();
        static readonly List<MonoBehaviour> pendingAwake = new List<MonoBehaviour>(), pendingStart = new List<MonoBehaviour>();
        static readonly List<MonoBehaviour> scriptBuffer = new List<MonoBehaviour>();
        static readonly List<Coroutine> running = new List<Coroutine>(), coroutineBuffer = new List<Coroutine>();
        static bool dirty;
        static double fixedAccumulator;
        /// <summary>
        /// Every frame lasts exactly 1/60 s before scaling. In Unity, deltaTime follows the real
        /// frame time.
        /// </summary>
        const double FrameSeconds = 1.0 / 60.0;

        /// <summary>The live GameObjects in creation order.</summary>
        public static IReadOnlyList<GameObject> Objects { get { return objects; } }

        /// <summary>The number of frame steps done since the last Reset.</summary>
        public static int Frame { get; private set; }

        /// <summary>
        /// Destroys the whole scene, calling OnDestroy on the scripts that woke as an unloaded scene
        /// does, and resets time, coroutines, held keys and the quit flag.
        /// </summary>
        public static void Reset()
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (!mb.destroyed && mb.woken && mb.methods.onDestroy != null) Invoke(mb, mb.methods.onDestroy);
            foreach (GameObject go in objects)
            {
                go.destroyed = true;
                foreach (Component c in go.components) c.destroyed = true;
            }
            foreach (Coroutine co in running) co.finished = true;
            objects.Clear(); components.Clear(); behaviours.Clear(); colliders.Clear(); cameras.Clear();
            pendingAwake.Clear(); pendingStart.Clear(); running.Clear();
            Physics2D.ResetTriggers();
            Input.heldKeys.Clear();
            Input.keysDown.Clear();
            Application.isQuitRequested = false;
            Time.timeD = 0; Time.timeScale = 1f;
            Time.deltaTime = (float)FrameSeconds;
            fixedAccumulator = 0;
            Frame = 0;
            dirty = false;
        }

        /// <summary>
        /// Holds key name down for the next frames Steps; Input.GetKeyDown(name) reads true during the
        /// first of them only, unless the key was already held.
        /// </summary>
        public static void HoldKey(string name, int frames = 1)
        {
            if (!Input.heldKeys.ContainsKey(name)) Input.keysDown.Add(name);
            Input.heldKeys[name] = frames;
        }

        /// <summary>Steps ceil(seconds * 60) frames.</summary>
        public static void Run(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds * 60.0 - 1e-4);
            for (int i = 0; i < frames; i++) Step();
        }

        /// <summary>Runs one frame (see the comment at the top of this file).</summary>
        public static void Step()
        {
            Compact();
            double frameDt = FrameSeconds * Time.timeScale;
            Time.deltaTime = (float)frameDt;
            Wake();

            fixedAccumulator += frameDt;
            while (fixedAccumulator >= Time.fixedDeltaTime - 1e-7)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                RunScripts(true);
                Physics2D.StepTriggers();
            }
            Time.deltaTime = (float)frameDt;

            RunScripts(false);
            ResumeCoroutines(false);
            ResumeCoroutines(true);

            Time.timeD += frameDt;
            Frame++;
            Input.keysDown.Clear();
            foreach (string key in new List<string>(Input.heldKeys.Keys))
                if (--Input.heldKeys[key] <= 0) Input.heldKeys.Remove(key);
        }

        // ---------------- scene bookkeeping ----------------

        internal sealed class ScriptMethods
        {
            public MethodInfo awake, start, update, fixedUpdate, enter, stay, exit, onDestroy;
            public bool hasTrigger;
        }

        static readonly Dictionary<Type, ScriptMethods> methodCache = new Dictionary<Type, ScriptMethods>();
        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        static ScriptMethods MethodsOf(Type type)
        {
            ScriptMethods m;
            if (methodCache.TryGetValue(type, out m)) return m;
            m = new ScriptMethods
            {
                awake = Find(type, "Awake", false), start = Find(type, "Start", false),
                update = Find(type, "Update", false), fixedUpdate = Find(type, "FixedUpdate", false),
                onDestroy = Find(type, "OnDestroy", false),
                enter = Find(type, "OnTriggerEnter2D", true), stay = Find(type, "OnTriggerStay2D", true),
                exit = Find(type, "OnTriggerExit2D", true),
            };
            m.hasTrigger = m.enter != null || m.stay != null || m.exit != null;
            methodCache[type] = m;
            return m;
        }

        static MethodInfo Find(Type type, string name, bool trigger)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo mi in t.GetMethods(Declared))
                {
                    if (mi.Name != name || mi.IsGenericMethodDefinition) continue;
                    ParameterInfo[] ps = mi.GetParameters();
                    if (ps.Length == 0 || (trigger && ps.Length == 1 && ps[0].ParameterType.IsAssignableFrom(typeof(Collider2D))))
                        return mi;
                }
            return null;
        }

        static Action Bind(MonoBehaviour mb, MethodInfo mi)
        {
            if (mi == null) return null;
            if (mi.ReturnType == typeof(void)) return (Action)Delegate.CreateDelegate(typeof(Action), mb, mi);
            return () => mi.Invoke(mb, null);
        }

        static Action<Collider2D> BindTrigger(MonoBehaviour mb, MethodInfo mi)
        {
            if (mi == null) return null;
            if (mi.GetParameters().Length == 0) { Action a = Bind(mb, mi); return c => a(); }
            if (mi.ReturnType == typeof(void) && mi.GetParameters()[0].ParameterType == typeof(Collider2D))
                return (Action<Collider2D>)Delegate.CreateDelegate(typeof(Action<Collider2D>), mb, mi);
            return c => mi.Invoke(mb, new object[] { c });
        }

        internal static void Register(Component c)
        {
            components.Add(c);
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null)
            {
                ScriptMethods m = mb.methods = MethodsOf(mb.GetType());
                mb.update = Bind(mb, m.update);
                mb.fixedUpdate = Bind(mb, m.fixedUpdate);
                mb.triggerEnter = BindTrigger(mb, m.enter);
                mb.triggerStay = BindTrigger(mb, m.stay);
                mb.triggerExit = BindTrigger(mb, m.exit);
                CountTriggerScripts(mb, 1);
                behaviours.Add(mb);
                pendingAwake.Add(mb);
            }
            if (c is BoxCollider2D box) colliders.Add(box);
            if (c is Camera cam) cameras.Add(cam);
        }

        static void CountTriggerScripts(MonoBehaviour mb, int delta)
        {
            GameObject go = mb.gameObject;
            ScriptMethods m = mb.methods;
            if (m.hasTrigger) go.triggerScripts += delta;
            if (m.enter != null) go.enterScripts += delta;
            if (m.stay != null) go.stayScripts += delta;
            if (m.exit != null) go.exitScripts += delta;
        }

        internal static void DestroyComponent(Component c)
        {
            c.destroyed = true;
            c.gameObject.components.Remove(c);
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null) CountTriggerScripts(mb, -1);
            dirty = true;
            Physics2D.anyDestroyed = true;
            StopDeadCoroutines();
        }

        internal static void DestroyGameObject(GameObject go)
        {
            Transform parent = go.transform.parentTransform;
            if (parent != null) parent.children.Remove(go.transform);
            MarkDestroyed(go);
            dirty = true;
            Physics2D.anyDestroyed = true;
            StopDeadCoroutines();
        }

        static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            objects.Remove(go);
            foreach (Component c in go.components) c.destroyed = true;
            foreach (Transform child in go.transform.children) MarkDestroyed(child.gameObject);
        }

        static void Compact()
        {
            if (!dirty) return;
            dirty = false;
            components.RemoveAll(c => c.destroyed);
            behaviours.RemoveAll(c => c.destroyed);
            colliders.RemoveAll(c => c.destroyed);
            cameras.RemoveAll(c => c.destroyed);
            pendingAwake.RemoveAll(c => c.destroyed);
            pendingStart.RemoveAll(c => c.destroyed);
        }

        // ---------------- script calls ----------------

        static void Wake()
        {
            // The pending lists only grow during a pass (Compact runs at the start of Step), so they can be
            // walked by index; items appended by Awake/Start are handled in the next pass.
            bool progress = true;
            for (int pass = 0; progress && pass < 1000; pass++)
            {
                progress = false;
                bool woke = false, started = false;
                for (int k = 0, count = pendingAwake.Count; k < count; k++)
                {
                    MonoBehaviour mb = pendingAwake[k];
                    // Awake and Start run in creation order here. Unity promises no order between
                    // scripts unless a script execution order is set.
                    if (mb.destroyed || mb.woken || !mb.gameObject.activeInHierarchy) continue;
                    mb.woken = woke = true;
                    pendingStart.Add(mb);
                    if (mb.methods.awake != null) Invoke(mb, mb.methods.awake);
                }
                if (woke) pendingAwake.RemoveAll(b => b.woken || b.destroyed);

                for (int k = 0, count = pendingStart.Count; k < count; k++)
                {
                    MonoBehaviour mb = pendingStart[k];
                    if (mb.started || !mb.isActiveAndEnabled) continue;
                    mb.started = started = true;
                    if (mb.methods.start != null) Invoke(mb, mb.methods.start);
                }
                if (started) pendingStart.RemoveAll(b => b.started || b.destroyed);
                progress = woke || started;
            }
        }

        static void Invoke(MonoBehaviour mb, MethodInfo mi)
        {
            try
            {
                // Any message that returns an IEnumerator is run as a coroutine, Awake and
                // OnDestroy included. Unity does this for Start only.
                IEnumerator routine = mi.Invoke(mb, null) as IEnumerator;
                if (routine != null) StartCoroutine(mb, routine, null, false);
            }
            catch (Exception e) { LogException(e, mb, mi.Name); }
        }

        static void RunScripts(bool fixedStep)
        {
            scriptBuffer.Clear();
            scriptBuffer.AddRange(behaviours);
            foreach (MonoBehaviour mb in scriptBuffer)
            {
                Action call = fixedStep ? mb.fixedUpdate : mb.update;
                if (call == null || mb.destroyed || !mb.started || !mb.enabled || !mb.gameObject.activeInHierarchy) continue;
                try { call(); }
                catch (Exception e) { LogException(e, mb, fixedStep ? "FixedUpdate" : "Update"); }
            }
        }

        internal static void LogException(Exception e, MonoBehaviour mb, string where)
        {
            while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            string trace = e.StackTrace ?? "";
            string[] lines = trace.Split('\n');
            // Only the first four stack lines are kept. Unity's console keeps the whole trace.
            string head = string.Join("\n", lines, 0, Math.Min(4, lines.Length)).TrimEnd();
            string who = mb == null ? "" : " (in " + mb.GetType().Name + "." + where + ")";
            Debug.LogError(e.GetType().Name + ": " + e.Message + who + "\n" + head);
        }

        // ---------------- coroutines ----------------

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName, bool nested)
        {
            if (routine == null) { Debug.LogError("StartCoroutine: routine is null"); return null; }
            if (owner.destroyed || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine { owner = owner, routine = routine, methodName = methodName, nested = nested };
            running.Add(co);
            Resume(co);
            return co;
        }

        static void Resume(Coroutine co)
        {
            bool more;
            try { more = co.routine.MoveNext(); }
            catch (Exception e) { LogException(e, co.owner, "coroutine"); more = false; }
            if (co.finished) return;
            if (!more) { co.finished = true; return; }
            object y = co.routine.Current;
            co.yieldFrame = Frame;
            co.waitingOn = null;
            co.waitKind = 0;
            if (y is WaitForSeconds w) { co.waitKind = 1; co.resumeAt = Time.timeD + w.seconds; }
            else if (y is WaitForEndOfFrame) co.waitKind = 2;
            else if (y is Coroutine other) { co.waitKind = 3; co.waitingOn = other; }
            else if (y is IEnumerator inner)
            {
                Coroutine child = StartCoroutine(co.owner, inner, null, true);
                if (child != null) { co.waitKind = 3; co.waitingOn = child; }
            }
        }

        static void Stop(Coroutine co)
        {
            while (co != null && !co.finished)
            {
                co.finished = true;
                co = co.waitingOn != null && co.waitingOn.nested ? co.waitingOn : null;
            }
        }

        internal static void StopCoroutines(MonoBehaviour owner, string methodName)
        {
            foreach (Coroutine co in running)
                if (co.owner == (object)owner && (methodName == null || co.methodName == methodName)) Stop(co);
        }

        internal static void StopDeadCoroutines()
        {
            foreach (Coroutine co in running)
                if (!co.finished && (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy)) Stop(co);
        }

        static void ResumeCoroutines(bool endOfFrame)
        {
            coroutineBuffer.Clear();
            foreach (Coroutine co in running)
                if (!co.finished && (co.waitKind == 2) == endOfFrame) coroutineBuffer.Add(co);
            foreach (Coroutine co in coroutineBuffer)
            {
                if (co.finished) continue;
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { Stop(co); continue; }
                if (!endOfFrame)
                {
                    if (co.waitKind == 2 || Frame <= co.yieldFrame) continue;
                    if (co.waitKind == 1 && Time.timeD + 1e-6 < co.resumeAt) continue;
                    if (co.waitKind == 3 && co.waitingOn != null && !co.waitingOn.finished) continue;
                }
                Resume(co);
            }
            running.RemoveAll(c => c.finished);
        }
    }
}
