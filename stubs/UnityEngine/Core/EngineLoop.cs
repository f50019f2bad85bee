// Stand-in for Unity's player loop: frames, lifecycle messages, deferred Destroy. Host-facing, stand-in only.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineLoop
    {
        /// <summary>Length of a frame in unscaled seconds.</summary>
        public const float FrameTime = 1f / 60f;

        /// <summary>Set by the physics part: runs one physics step of the given length.</summary>
        public static Action<float> PhysicsStep;

        /// <summary>Set by Application.Quit.</summary>
        public static bool QuitRequested { get; set; }

        /// <summary>Called by Reset so other stand-in parts can clear their static state.</summary>
        public static event Action Resetting;

        private static readonly List<Component> _live = new List<Component>();
        private static readonly List<Component> _pendingStart = new List<Component>();
        private static readonly List<(Object obj, float time)> _pendingDestroy = new List<(Object, float)>();
        private static readonly Dictionary<(Type, string), MethodInfo> _messages = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Runs one frame.</summary>
        public static void Step()
        {
            Time.frameCount++;
            Time._unscaledDeltaTime = FrameTime;
            Time._deltaTime = FrameTime * Time.timeScale;
            Time.unscaledTime += FrameTime;
            Time.time += Time._deltaTime;

            // A scene loaded this frame starts before the frame's updates, as in Unity.
            SceneManager.ProcessLoads();
            RunStarts();

            Time._inFixedStep = true;
            while (Time.fixedTime + Time.fixedDeltaTime <= Time.time + 1E-05f && Time.fixedDeltaTime > 0f)
            {
                Time.fixedTime += Time.fixedDeltaTime;
                Broadcast("FixedUpdate");
                PhysicsStep?.Invoke(Time.fixedDeltaTime);
                Coroutines.Run(Coroutine.Phase.Fixed);
            }
            Time._inFixedStep = false;

            Broadcast("Update");
            Coroutines.Run(Coroutine.Phase.Update);
            Broadcast("LateUpdate");
            // The editor's scene view draws gizmos every frame.
            if (Application.isEditor) Broadcast("OnDrawGizmos");
            RunDestroys();
        }

        /// <summary>Clears every scene, object and static state (for tests).</summary>
        public static void Reset()
        {
            _live.Clear();
            _pendingStart.Clear();
            _pendingDestroy.Clear();
            Coroutines.Reset();
            SceneManager.Reset();
            ScriptableObject.Live.Clear();
            Resources.Reset();
            Time.Reset();
            PlayerPrefs.Reset();
            Screen.Reset();
            QualitySettings.Reset();
            Application.Reset();
            QuitRequested = false;
            Resetting?.Invoke();
        }

        private static void RunStarts()
        {
            foreach (var c in _pendingStart.ToArray())
            {
                if (c._destroyed || c.Started || !c.EnabledCalled) continue;
                c.Started = true;
                var result = Call(c, "Start");
                if (result is IEnumerator routine && c is MonoBehaviour mb) mb.StartCoroutine(routine);
            }
            _pendingStart.RemoveAll(c => c._destroyed || c.Started);
        }

        private static void Broadcast(string message)
        {
            foreach (var c in _live.ToArray())
            {
                if (!c._destroyed && c.Started && c.EnabledCalled) Call(c, message);
            }
        }

        private static void RunDestroys()
        {
            var due = _pendingDestroy.Where(d => d.time <= Time.time).ToList();
            _pendingDestroy.RemoveAll(d => d.time <= Time.time);
            foreach (var d in due) DestroyNow(d.obj);
            _live.RemoveAll(c => c._destroyed);
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            obj._destroyPending = true;
            _pendingDestroy.Add((obj, Time.time + delay));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj._destroyed) return;
            switch (obj)
            {
                case GameObject go:
                    var all = go.SelfAndDescendants(true).ToList();
                    foreach (var c in all.SelectMany(g => g.ComponentsRaw).ToList()) Disable(c);
                    foreach (var c in all.SelectMany(g => g.ComponentsRaw).ToList())
                    {
                        if (c.Awoken) Call(c, "OnDestroy");
                    }
                    go.transform.DetachFromParent();
                    SceneManager.RemoveRoot(go);
                    foreach (var g in all)
                    {
                        foreach (var c in g.ComponentsRaw) c._destroyed = true;
                        g._destroyed = true;
                    }
                    break;
                case Transform _:
                    Debug.LogError("Destroying the transform component is not permitted.");
                    break;
                case Component comp:
                    Disable(comp);
                    if (comp.Awoken) Call(comp, "OnDestroy");
                    comp.gameObject.ComponentsRaw.Remove(comp);
                    comp._destroyed = true;
                    break;
                case ScriptableObject so:
                    SendMessage(so, "OnDisable");
                    SendMessage(so, "OnDestroy");
                    ScriptableObject.Live.Remove(so);
                    so._destroyed = true;
                    break;
                default:
                    obj._destroyed = true;
                    break;
            }
        }

        // Coroutines stop when the object goes inactive or is destroyed, not when the behaviour is disabled.
        private static void Disable(Component c, bool stopCoroutines = true)
        {
            if (stopCoroutines) Coroutines.StopAll(c);
            if (!c.EnabledCalled) return;
            c.EnabledCalled = false;
            Call(c, "OnDisable");
        }

        internal static bool IsLive(GameObject go)
        {
            if (go._destroyed || !go.activeInHierarchy) return false;
            var scene = go.transform.root.gameObject.SceneRef;
            return scene != null && scene.Awake;
        }

        /// <summary>Runs Awake/OnEnable or OnDisable on a hierarchy whose activity may have changed.</summary>
        internal static void RefreshActivation(GameObject root)
        {
            foreach (var go in root.SelfAndDescendants(true).ToList())
            {
                var live = IsLive(go);
                foreach (var c in go.ComponentsRaw.ToList())
                {
                    if (live) Activate(c);
                    else Disable(c);
                }
            }
        }

        internal static void ComponentAdded(Component c)
        {
            if (IsLive(c.gameObject)) Activate(c);
        }

        internal static void RefreshEnabled(Behaviour b)
        {
            if (!b.Awoken) return;
            if (b.enabled && IsLive(b.gameObject)) Activate(b);
            else if (!b.enabled) Disable(b, false);
        }

        private static void Activate(Component c)
        {
            if (c._destroyed) return;
            if (!c.Awoken)
            {
                c.Awoken = true;
                _live.Add(c);
                Call(c, "Awake");
                if (c._destroyed || !IsLive(c.gameObject)) return;
            }
            if (c.EnabledFlag && !c.EnabledCalled)
            {
                c.EnabledCalled = true;
                if (!c.Started) _pendingStart.Add(c);
                Call(c, "OnEnable");
            }
        }

        private static MethodInfo Find(Type type, string message)
        {
            if (_messages.TryGetValue((type, message), out var m)) return m;
            for (var t = type; t != null && t != typeof(Object); t = t.BaseType)
            {
                m = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly,
                    null, Type.EmptyTypes, null);
                if (m != null) break;
            }
            _messages[(type, message)] = m;
            return m;
        }

        private static object Call(Object target, string message, object arg = null, bool withArg = false)
        {
            MethodInfo m;
            if (withArg)
            {
                m = target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .FirstOrDefault(x => x.Name == message && x.GetParameters().Length == 1);
                if (m == null) return Call(target, message);
            }
            else
            {
                m = Find(target.GetType(), message);
            }
            if (m == null) return null;
            try
            {
                return m.Invoke(target, withArg ? new[] { arg } : null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }

        internal static void SendMessage(Object target, string message) => Call(target, message);
    }
}
