// Stand-in for Unity's UnityEngine.GameObject: components, activity, tag, layer, scene membership.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> ComponentsRaw = new List<Component>();
        private bool _activeSelf = true;
        internal SceneSlot SceneRef;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, true) { }

        public GameObject(string name, params Type[] components) : this(name, true)
        {
            foreach (var t in components) AddComponent(t);
        }

        // Builds an object; in a scene (the loading or active one) unless it is made as an asset.
        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            var t = new Transform();
            t.Attach(this);
            ComponentsRaw.Add(t);
            if (inScene)
            {
                SceneManager.PlaceNewObject(this);
            }
        }

        public Transform transform => (Transform)ComponentsRaw[0];
        public GameObject gameObject => this;
        /// <summary>
        /// The tag setter stores any string here, since this stub keeps no list of defined tags;
        /// Unity throws a UnityException when the tag has not been defined in the tag manager.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        /// <summary>
        /// Any int is kept as the layer here, while Unity accepts only 0 to 31 and logs an error
        /// for any other value.
        /// </summary>
        public int layer { get; set; }
        public bool isStatic { get; set; }
        public bool activeSelf => _activeSelf;
        public bool activeInHierarchy => _activeSelf && !_destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public Scene scene => new Scene(transform.root.gameObject.SceneRef);

        public bool CompareTag(string t) => tag == t;

        public void SetActive(bool value)
        {
            if (_activeSelf == value) return;
            _activeSelf = value;
            EngineLoop.RefreshActivation(this);
        }

        internal void SetActiveSilently(bool value) => _activeSelf = value;

        // Adds without lifecycle messages (Instantiate copies; asset placeholders also get required components).
        internal Component AddComponentSilently(Type type, bool withRequired = false)
        {
            if (withRequired) AddRequired(type, t => AddComponentSilently(t, true));
            if (typeof(Transform).IsAssignableFrom(type)) return ReplaceTransform(type);
            var c = (Component)Activator.CreateInstance(type, true);
            c.Attach(this);
            ComponentsRaw.Add(c);
            return c;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            AddRequired(type, t => AddComponent(t));
            if (typeof(Transform).IsAssignableFrom(type))
            {
                return ReplaceTransform(type);
            }
            var c = (Component)Activator.CreateInstance(type, true);
            c.Attach(this);
            ComponentsRaw.Add(c);
            EngineLoop.ComponentAdded(c);
            return c;
        }

        private void AddRequired(Type type, Action<Type> add)
        {
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (var r in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                {
                    if (r != null && GetComponent(r) == null) add(r);
                }
            }
        }

        // Unity turns the Transform into a RectTransform when one is added.
        private Component ReplaceTransform(Type type)
        {
            if (transform.GetType() == type) return transform;
            var old = transform;
            var rt = (Transform)Activator.CreateInstance(type, true);
            rt.Attach(this);
            rt.CopyFrom(old);
            rt.TakeLinks(old);
            ComponentsRaw[0] = rt;
            old._destroyed = true;
            return rt;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type type)
        {
            foreach (var c in ComponentsRaw)
            {
                if (!c._destroyed && type.IsInstanceOfType(c)) return c;
            }
            return null;
        }

        public T[] GetComponents<T>() => GetComponents(typeof(T)).Cast<T>().ToArray();

        public Component[] GetComponents(Type type) => ComponentsRaw.Where(c => !c._destroyed && type.IsInstanceOfType(c)).ToArray();

        public void GetComponents<T>(List<T> results)
        {
            results.Clear();
            results.AddRange(GetComponents<T>());
        }

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);

        public T GetComponentInChildren<T>(bool includeInactive) => (T)(object)GetComponentInChildren(typeof(T), includeInactive);

        public Component GetComponentInChildren(Type type) => GetComponentInChildren(type, false);

        // The object itself is always searched, active or not, as in Unity; only inactive children are skipped.
        public Component GetComponentInChildren(Type type, bool includeInactive) =>
            GetComponent(type) ?? SelfAndDescendants(includeInactive).Select(g => g.GetComponent(type)).FirstOrDefault(c => c != null);

        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);

        public T[] GetComponentsInChildren<T>(bool includeInactive) => GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray();

        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results)
        {
            results.Clear();
            results.AddRange(GetComponentsInChildren<T>(includeInactive));
        }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) =>
            SelfAndDescendants(includeInactive).SelectMany(g => g.GetComponents(type)).ToArray();

        public T GetComponentInParent<T>() => (T)(object)GetComponentInParent(typeof(T));

        public T GetComponentInParent<T>(bool includeInactive) => (T)(object)GetComponentInParent(typeof(T), includeInactive);

        public Component GetComponentInParent(Type type, bool includeInactive = false)
        {
            for (var t = transform; t != null; t = t.parent)
            {
                if (!includeInactive && !t.gameObject.activeInHierarchy) continue;
                var c = t.gameObject.GetComponent(type);
                if (c != null) return c;
            }
            return null;
        }

        internal IEnumerable<GameObject> SelfAndDescendants(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) yield break;
            yield return this;
            foreach (var child in transform.Children.ToArray())
            {
                foreach (var g in child.gameObject.SelfAndDescendants(includeInactive)) yield return g;
            }
        }

        public static GameObject Find(string name)
        {
            if (name.Contains('/'))
            {
                var parts = name.TrimStart('/').Split('/', 2);
                foreach (var root in SceneManager.AllLiveObjects().Where(g => g.transform.parent == null && g.activeInHierarchy && g.name == parts[0]))
                {
                    var found = root.transform.Find(parts[1]);
                    if (found != null && found.gameObject.activeInHierarchy) return found.gameObject;
                }
                return null;
            }
            return SceneManager.AllLiveObjects().FirstOrDefault(g => g.activeInHierarchy && g.name == name);
        }
    }
}
