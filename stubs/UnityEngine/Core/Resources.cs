// Stand-in for Unity's UnityEngine.Resources: assets read from Resources/<path>.json, or blank placeholders.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    /// <summary>
    /// Format of Resources/<path>.json: an object whose members are the asset's public and [SerializeField] fields.
    /// Optional "$type" names the asset type (needed for an untyped Load of a ScriptableObject). A field of a
    /// UnityEngine.Object type holds a Resources path string ("$root", or "$root/child/path": that object, or its component of that type, in the prefab being built), or an inline object for a ScriptableObject (or the
    /// fields of a prefab's own component, e.g. its blank child's collider). A prefab
    /// may list further root components in "$components" (type names, or objects with "$type" and fields),
    /// and give its root's "$tag" and "$layer". An inline object for a component field may add "$children" under it:
    /// objects with "name", "$components" and their own "$children".
    /// </summary>
    public static class Resources
    {
        private static readonly Dictionary<string, Object> _cache = new Dictionary<string, Object>();

        // The prefab being built, whose root a "$root" reference names.
        [ThreadStatic] private static GameObject _building;

        /// <summary>Folder holding the Resources JSON files (default: Resources/ next to the assemblies).</summary>
        public static string Root { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");

        /// <summary>Stand-in only: makes an asset (e.g. a prefab built by the host) loadable under a path.</summary>
        public static void Register(string path, Object asset) => _cache[path] = asset;

        public static Object Load(string path) => Load(path, null);

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        public static Object Load(string path, Type type)
        {
            if (_cache.TryGetValue(path, out var cached) && cached)
            {
                if (type == null || type.IsInstanceOfType(cached)) return cached;
                if (cached is GameObject g && typeof(Component).IsAssignableFrom(type))
                {
                    // A placeholder first loaded as a plain GameObject gets the asked component.
                    var found = g.GetComponent(type);
                    if (found != null) return found;
                    found = g.AddComponentSilently(type, true);
                    FillReferences(found, 1);
                    return found;
                }
            }
            var asset = Create(path, type);
            if (asset != null) _cache[path] = asset;
            return type == null || type.IsInstanceOfType(asset) ? asset : (asset as GameObject)?.GetComponent(type);
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            var op = new AsyncOperation();
            op.Finish();
            return op;
        }

        internal static void Reset() => _cache.Clear();

        private static Object Create(string path, Type type)
        {
            var file = Path.Combine(Root, path + ".json");
            JObject json = File.Exists(file) ? JObject.Parse(File.ReadAllText(file)) : null;
            var name = Path.GetFileName(path);
            var typeName = (string)json?["$type"];
            if (typeName != null) type = FindType(typeName) ?? type;
            type ??= typeof(GameObject);
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                if (json == null)
                {
                    Debug.LogWarning($"Resources: no {path}.json for {type.Name}");
                    return null;
                }
                var so = ScriptableObject.Create(type);
                so.name = name;
                Populate(json, so);
                so.Enable();
                return so;
            }
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                var prefab = new GameObject(name, false);
                var outer = _building;
                _building = prefab;
                // UI prefabs (under Prefabs/UI/) have a RectTransform root, as in Unity.
                if (path.StartsWith("Prefabs/UI/")) prefab.AddComponentSilently(typeof(RectTransform));
                if (type != typeof(GameObject))
                {
                    // UI prefabs (a type of a UI namespace) are laid out in RectTransforms, as Unity's are.
                    if (type.Namespace != null && type.Namespace.Split('.').Contains("UI")) prefab.AddComponentSilently(typeof(RectTransform));
                    var c = type == typeof(Transform) ? prefab.transform : prefab.AddComponentSilently(type, true);
                    FillReferences(c, 1);
                    if (json != null) Populate(json, c);
                }
                // "$components": further components on the prefab's root, by type name, e.g. ["UnityEngine.UI.Button"],
                // or as an object with "$type" and field values.
                foreach (var extra in json?["$components"] ?? Enumerable.Empty<JToken>())
                {
                    var extraName = extra is JObject o ? (string)o["$type"] : (string)extra;
                    var extraType = FindType(extraName) ?? throw new JsonSerializationException($"{path}: no component type {extraName}");
                    var component = prefab.GetComponent(extraType);
                    if (component == null) FillReferences(component = prefab.AddComponentSilently(extraType, true), 0);
                    if (extra is JObject fields) Populate(fields, component);
                }
                // "$tag" and "$layer" (a layer name): the prefab root's tag and layer.
                if (json?["$tag"] != null) prefab.tag = (string)json["$tag"];
                if (json?["$layer"] != null) prefab.layer = LayerMask.NameToLayer((string)json["$layer"]);
                _building = outer;
                return prefab;
            }
            if (type.IsAbstract || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null)
            {
                return null;
            }
            var placeholder = (Object)Activator.CreateInstance(type, true);
            placeholder.name = name;
            if (json != null) Populate(json, placeholder);
            return placeholder;
        }

        // "$children": blank children in order (e.g. a button's notification badge), with their components and children.
        private static void AddChildren(Transform parent, JToken children)
        {
            foreach (var spec in children ?? Enumerable.Empty<JToken>())
            {
                var child = new GameObject((string)spec["name"] ?? "Child", false);
                if (parent is RectTransform) child.AddComponentSilently(typeof(RectTransform));
                child.transform.SetParentSilently(parent);
                foreach (var typeName in spec["$components"] ?? Enumerable.Empty<JToken>())
                {
                    child.AddComponentSilently(FindType((string)typeName) ?? throw new JsonSerializationException($"no component type {typeName}"), true);
                }
                AddChildren(child.transform, spec["$children"]);
            }
        }

        private static Type FindType(string name) =>
            AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name)).FirstOrDefault(t => t != null)
            ?? AppDomain.CurrentDomain.GetAssemblies().SelectMany(SafeTypes).FirstOrDefault(t => t.Name == name);

        private static IEnumerable<Type> SafeTypes(Assembly a)
        {
            try { return a.GetTypes(); }
            catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null); }
        }

        // Serialized Component/GameObject references of a placeholder get blank children named after the field (AudioClips blank clips).
        private static void FillReferences(Component c, int depth)
        {
            foreach (var f in SerializedFields(c.GetType()))
            {
                var ft = f.FieldType;
                if (f.GetValue(c) is Object existing && existing) continue;
                if (f.GetValue(c) == null && (ft.IsArray || ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))) f.SetValue(c, ft.IsArray ? Array.CreateInstance(ft.GetElementType(), 0) : Activator.CreateInstance(ft));
                if (ft == typeof(AudioClip)) { f.SetValue(c, AudioClip.Create(f.Name, 0, 2, 44100, false)); continue; }
                // Deeper blank components only get their empty arrays and lists, as Unity's serializer gives them.
                if (depth < 0) continue;
                if (ft != typeof(GameObject) && !typeof(Component).IsAssignableFrom(ft)) continue;
                if (ft.IsAbstract) continue;
                var child = new GameObject(f.Name, false);
                if (c.transform is RectTransform) child.AddComponentSilently(typeof(RectTransform));
                child.transform.SetParentSilently(c.transform);
                if (ft == typeof(GameObject)) { f.SetValue(c, child); continue; }
                var sub = ft == typeof(Transform) ? child.transform : child.AddComponentSilently(ft, true);
                f.SetValue(c, sub);
                FillReferences(sub, depth - 1);
            }
        }

        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (var t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!f.IsDefined(typeof(NonSerializedAttribute)) && !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), true))) yield return f;
                }
            }
        }

        private static readonly JsonSerializerSettings _settings = new JsonSerializerSettings
        {
            ContractResolver = new FieldResolver(),
            Converters = { new ObjectReferenceConverter() },
            ObjectCreationHandling = ObjectCreationHandling.Replace
        };

        private static void Populate(JObject json, object target)
        {
            using var reader = json.CreateReader();
            JsonSerializer.Create(_settings).Populate(reader, target);
        }

        // Unity's serialization: public and [SerializeField] fields, no properties.
        private sealed class FieldResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                if (objectType.IsPrimitive || objectType == typeof(string) || objectType.Namespace?.StartsWith("System") == true)
                {
                    return base.GetSerializableMembers(objectType);
                }
                return SerializedFields(objectType).Cast<MemberInfo>().ToList();
            }

            // A Transform is enumerable, yet filled as an object (e.g. an inline child's "_localPosition").
            protected override JsonContract CreateContract(Type objectType) =>
                typeof(Component).IsAssignableFrom(objectType) ? CreateObjectContract(objectType) : base.CreateContract(objectType);

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var p = base.CreateProperty(member, memberSerialization);
                p.Readable = true;
                p.Writable = true;
                return p;
            }
        }

        // A UnityEngine.Object field is a Resources path (string) or an inline ScriptableObject.
        private sealed class ObjectReferenceConverter : JsonConverter
        {
            public override bool CanConvert(Type objectType) => typeof(Object).IsAssignableFrom(objectType);

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                switch (reader.TokenType)
                {
                    case JsonToken.Null:
                        return null;
                    case JsonToken.String when ((string)reader.Value).StartsWith("$root"):
                        var rootPath = (string)reader.Value;
                        var named = rootPath == "$root" ? _building.transform : _building.transform.Find(rootPath.Substring(6));
                        if (objectType == typeof(GameObject)) return named.gameObject;
                        return named.GetComponent(objectType) ?? named.gameObject.AddComponentSilently(objectType, true);
                    case JsonToken.String:
                        return Load((string)reader.Value, objectType);
                    default:
                        var obj = JObject.Load(reader);
                        // An inline object for a prefab's component field fills the component it already holds.
                        if (existingValue is Component held)
                        {
                            AddChildren(held.transform, obj["$children"]);
                            using (var r = obj.CreateReader()) serializer.Populate(r, held);
                            return held;
                        }
                        var type = (string)obj["$type"] is string tn ? FindType(tn) ?? objectType : objectType;
                        if (!typeof(ScriptableObject).IsAssignableFrom(type)) throw new JsonSerializationException($"Inline {type.Name} not supported");
                        var so = ScriptableObject.Create(type);
                        so.name = (string)obj["name"] ?? type.Name;
                        using (var r = obj.CreateReader()) serializer.Populate(r, so);
                        so.Enable();
                        return so;
                }
            }

            public override bool CanWrite => false;

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) => throw new NotSupportedException();
        }
    }
}
