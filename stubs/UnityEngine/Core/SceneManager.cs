// Stand-in for Unity's UnityEngine.SceneManagement (Scene, SceneManager) with host scene builders.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    // The state behind a Scene handle.
    internal sealed class SceneSlot
    {
        internal int Handle;
        internal string Name;
        internal int BuildIndex = -1;
        internal bool Loaded;
        internal bool Awake;
        internal readonly List<GameObject> Roots = new List<GameObject>();
    }

    public struct Scene : IEquatable<Scene>
    {
        internal readonly SceneSlot Data;

        internal Scene(SceneSlot data) { Data = data; }

        public int handle => Data?.Handle ?? 0;
        public string name => Data?.Name;
        /// <summary>
        /// This path is built from the scene name on every call; in Unity the path comes from the
        /// build settings, and a scene made with CreateScene has an empty path.
        /// </summary>
        public string path => Data == null ? null : "Assets/Scenes/" + Data.Name + ".unity";
        public int buildIndex => Data?.BuildIndex ?? -1;
        public bool isLoaded => Data != null && Data.Loaded;
        public int rootCount => Data?.Roots.Count ?? 0;
        public bool IsValid() => Data != null && SceneManager.Scenes.Contains(Data);
        /// <summary>
        /// An invalid scene gives an empty array here and a scene that is not loaded still returns
        /// its roots, while Unity throws ArgumentException in both cases.
        /// </summary>
        public GameObject[] GetRootGameObjects() => Data?.Roots.Where(g => !g._destroyed).ToArray() ?? new GameObject[0];
        public void GetRootGameObjects(List<GameObject> roots) { roots.Clear(); roots.AddRange(GetRootGameObjects()); }

        public static bool operator ==(Scene a, Scene b) => a.Data == b.Data;
        public static bool operator !=(Scene a, Scene b) => a.Data != b.Data;
        public bool Equals(Scene other) => Data == other.Data;
        public override bool Equals(object other) => other is Scene s && Equals(s);
        public override int GetHashCode() => handle;
        public override string ToString() => name ?? "(invalid scene)";
    }

    public static class SceneManager
    {
        private sealed class PendingLoad
        {
            internal SceneSlot Scene;
            internal LoadSceneMode Mode;
            internal AsyncOperation Operation;
            internal bool Unload;
        }

        private static readonly List<string> _registered = new List<string>();
        private static readonly Dictionary<string, Action<Scene>> _builders = new Dictionary<string, Action<Scene>>();
        internal static readonly List<SceneSlot> Scenes = new List<SceneSlot>();
        private static readonly List<PendingLoad> _pending = new List<PendingLoad>();
        private static SceneSlot _active;
        private static SceneSlot _dontDestroy;
        private static SceneSlot _building;
        private static int _nextHandle;

        public static event UnityEngine.Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityEngine.Events.UnityAction<Scene> sceneUnloaded;
        public static event UnityEngine.Events.UnityAction<Scene, Scene> activeSceneChanged;

        /// <summary>Stand-in only: fires after a scene's objects are built and before their Awake.</summary>
        public static event Action<Scene> BeforeSceneAwake;

        /// <summary>Stand-in only: registers the builder of a scene; the registration order gives the build index.</summary>
        public static void RegisterScene(string name, Action<Scene> build)
        {
            if (!_builders.ContainsKey(name)) _registered.Add(name);
            _builders[name] = build;
        }

        public static int sceneCount => Scenes.Count;

        public static Scene GetSceneAt(int index) => new Scene(Scenes[index]);
        public static Scene GetActiveScene() => new Scene(_active);
        public static Scene GetSceneByName(string name) => new Scene(Scenes.FirstOrDefault(s => s.Name == name));

        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.IsValid() || !scene.isLoaded) return false;
            var old = _active;
            _active = scene.Data;
            if (old != _active) activeSceneChanged?.Invoke(new Scene(old), scene);
            return true;
        }

        public static Scene CreateScene(string name)
        {
            var data = NewScene(name, -1);
            data.Loaded = true;
            data.Awake = true;
            return new Scene(data);
        }

        public static void MoveGameObjectToScene(GameObject go, Scene scene)
        {
            if (go.transform.parent != null || !scene.IsValid()) throw new ArgumentException("Only root GameObjects can be moved to a valid scene.");
            RemoveRoot(go);
            go.SceneRef = scene.Data;
            scene.Data.Roots.Add(go);
            EngineLoop.RefreshActivation(go);
        }

        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);

        /// <summary>Completes at the start of the next frame, as in Unity.</summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode) => Queue(sceneName, mode).allowSceneActivation = true;

        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) => Queue(sceneName, mode);

        public static AsyncOperation UnloadSceneAsync(string sceneName) => UnloadSceneAsync(GetSceneByName(sceneName));

        /// <summary>Unloads at the start of the next frame.</summary>
        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            // This stub also queues the unload of the last loaded scene, which Unity refuses.
            if (!scene.IsValid() || scene.Data == _dontDestroy) throw new ArgumentException("Scene to unload is invalid");
            var op = new AsyncOperation();
            _pending.Add(new PendingLoad { Scene = scene.Data, Operation = op, Unload = true });
            return op;
        }

        private static AsyncOperation Queue(string sceneName, LoadSceneMode mode)
        {
            if (!_builders.ContainsKey(sceneName))
            {
                // Unity logs this as an error and gives null from LoadSceneAsync, while this stub
                // throws.
                throw new ArgumentException($"Scene '{sceneName}' couldn't be loaded because it has not been added to the build settings.");
            }
            var data = NewScene(sceneName, _registered.IndexOf(sceneName));
            var op = new AsyncOperation();
            _pending.Add(new PendingLoad { Scene = data, Mode = mode, Operation = op });
            return op;
        }

        private static SceneSlot NewScene(string name, int buildIndex)
        {
            var data = new SceneSlot { Handle = ++_nextHandle, Name = name, BuildIndex = buildIndex };
            Scenes.Add(data);
            return data;
        }

        // Run by EngineLoop at the start of each frame: builds the queued scenes whose activation is allowed.
        internal static void ProcessLoads()
        {
            foreach (var load in _pending.ToArray())
            {
                if (!load.Operation.allowSceneActivation)
                {
                    load.Operation.progress = 0.9f;
                    continue;
                }
                _pending.Remove(load);
                if (load.Unload)
                {
                    if (Scenes.Contains(load.Scene)) Unload(load.Scene);
                    load.Operation.Finish();
                    continue;
                }
                if (!Scenes.Contains(load.Scene)) continue;
                if (load.Mode == LoadSceneMode.Single)
                {
                    foreach (var s in Scenes.Where(s => s != load.Scene && s != _dontDestroy && s.Loaded).ToList()) Unload(s);
                }
                // A Single load makes the scene active before its Awake, so objects made there land in it.
                var old = _active;
                var makeActive = load.Mode == LoadSceneMode.Single || _active == null;
                if (makeActive) _active = load.Scene;
                Build(load.Scene);
                if (makeActive)
                {
                    if (old != _active) activeSceneChanged?.Invoke(new Scene(old), new Scene(_active));
                }
                sceneLoaded?.Invoke(new Scene(load.Scene), load.Mode);
                load.Operation.Finish();
            }
        }

        private static void Build(SceneSlot data)
        {
            _building = data;
            try
            {
                _builders[data.Name](new Scene(data));
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            finally
            {
                _building = null;
            }
            data.Loaded = true;
            BeforeSceneAwake?.Invoke(new Scene(data));
            data.Awake = true;
            foreach (var go in data.Roots.ToList()) EngineLoop.RefreshActivation(go);
        }

        private static void Unload(SceneSlot data)
        {
            foreach (var go in data.Roots.ToList()) EngineLoop.DestroyNow(go);
            var wasLoaded = data.Loaded;
            data.Loaded = false;
            data.Awake = false;
            Scenes.Remove(data);
            _pending.RemoveAll(p => p.Scene == data && !p.Unload);
            if (_active == data)
            {
                _active = Scenes.FirstOrDefault(s => s.Loaded && s != _dontDestroy);
                activeSceneChanged?.Invoke(new Scene(data), new Scene(_active));
            }
            if (wasLoaded) sceneUnloaded?.Invoke(new Scene(data));
        }

        // A new GameObject goes to the scene being built, else to the active scene (made if there is none).
        internal static void PlaceNewObject(GameObject go)
        {
            var target = _building ?? _active;
            if (target == null)
            {
                target = CreateScene("Untitled").Data;
                _active = target;
            }
            go.SceneRef = target;
            target.Roots.Add(go);
        }

        internal static void AddRoot(GameObject go, Scene scene)
        {
            var data = scene.Data;
            if (data == null) { go.SceneRef = null; return; }
            go.SceneRef = data;
            if (!data.Roots.Contains(go)) data.Roots.Add(go);
        }

        // Puts a hierarchy made outside any scene (Instantiate) into the loading or active scene.
        internal static void AddToCurrentScene(GameObject go) => PlaceNewObject(go);

        internal static void RemoveRoot(GameObject go)
        {
            go.SceneRef?.Roots.Remove(go);
        }

        internal static int RootIndex(GameObject go) => go.SceneRef?.Roots.IndexOf(go) ?? 0;

        internal static List<GameObject> RootList(GameObject go) => go.SceneRef?.Roots;

        internal static void MoveToDontDestroy(GameObject go)
        {
            if (go.SceneRef == null) return;
            if (_dontDestroy == null)
            {
                _dontDestroy = new SceneSlot { Handle = ++_nextHandle, Name = "DontDestroyOnLoad", Loaded = true, Awake = true };
            }
            RemoveRoot(go);
            go.SceneRef = _dontDestroy;
            _dontDestroy.Roots.Add(go);
        }

        // Every GameObject of the loaded scenes (including DontDestroyOnLoad), active or not.
        internal static IEnumerable<GameObject> AllLiveObjects()
        {
            var scenes = _dontDestroy == null ? Scenes.ToList() : Scenes.Append(_dontDestroy).ToList();
            foreach (var s in scenes)
            {
                if (!s.Loaded) continue;
                foreach (var root in s.Roots.ToList())
                {
                    foreach (var go in root.SelfAndDescendants(true))
                    {
                        if (!go._destroyed) yield return go;
                    }
                }
            }
        }

        internal static void Reset()
        {
            _registered.Clear();
            _builders.Clear();
            Scenes.Clear();
            _pending.Clear();
            _active = _dontDestroy = _building = null;
            sceneLoaded = null;
            sceneUnloaded = null;
            activeSceneChanged = null;
        }
    }
}
