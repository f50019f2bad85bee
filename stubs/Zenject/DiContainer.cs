// Stand-in for Zenject's DiContainer and IInstantiator (the dependency injection container used by src/).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

namespace Zenject
{
    public interface IInstantiator
    {
        T Instantiate<T>(IEnumerable<object> extraArgs = null);
        object Instantiate(Type concreteType, IEnumerable<object> extraArgs = null);
        GameObject InstantiatePrefab(Object prefab, Transform parentTransform = null);
        T InstantiatePrefabForComponent<T>(Object prefab, Transform parentTransform = null, IEnumerable<object> extraArgs = null);
    }

    public class DiContainer : IInstantiator
    {
        private const BindingFlags MemberFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private static readonly Dictionary<Type, List<MemberInfo>> _injectMembers = new Dictionary<Type, List<MemberInfo>>();

        private readonly Dictionary<Type, List<BindInfo>> _bindings = new Dictionary<Type, List<BindInfo>>();
        private readonly List<BindInfo> _allBindings = new List<BindInfo>();
        private readonly HashSet<(BindInfo, Type)> _creating = new HashSet<(BindInfo, Type)>();
        private readonly Dictionary<string, Transform> _groups = new Dictionary<string, Transform>();

        /// <summary>Parent of the game objects this container creates when no parent is given.</summary>
        public Transform DefaultParent { get; set; }

        // ---- Binding ----

        public ConcreteBinderGeneric<TContract> Bind<TContract>()
        {
            return new ConcreteBinderGeneric<TContract>(AddBinding(typeof(TContract)));
        }

        public ConcreteBinderNonGeneric Bind(params Type[] contractTypes)
        {
            return new ConcreteBinderNonGeneric(AddBinding(contractTypes));
        }

        /// <summary>Binds the factory class as a single instance; its Create builds TValue through this container.</summary>
        public void BindFactory<TValue, TFactory>() where TFactory : PlaceholderFactory<TValue>
        {
            // This stub's BindFactory returns no binder, unlike Zenject, whose BindFactory returns
            // one for choosing how the factory builds its values.
            AddBinding(typeof(TFactory)).Single = true;
        }

        /// <summary>Binds the pool as a single instance; the source settings of the binder describe its items.</summary>
        public MemoryPoolInitialSizeBinder<TItem> BindMemoryPool<TItem, TPool>() where TPool : MemoryPool<TItem>
        {
            BindInfo info = AddBinding(typeof(TPool));
            info.Single = true;
            info.PoolItemType = typeof(TItem);
            return new MemoryPoolInitialSizeBinder<TItem>(info);
        }

        public bool HasBinding<TContract>()
        {
            return HasBinding(typeof(TContract));
        }

        public bool HasBinding(Type contractType)
        {
            return IsSelf(contractType) || (_bindings.TryGetValue(contractType, out List<BindInfo> list) && list.Count > 0);
        }

        /// <summary>End of install: injects bound instances, then creates every NonLazy binding.</summary>
        public void ResolveRoots()
        {
            foreach (BindInfo info in _allBindings.Where(b => b.Source == SourceKind.Instance && b.Instance != null).ToList())
            {
                Inject(info.Instance);
            }
            foreach (BindInfo info in _allBindings.Where(b => b.NonLazy).ToList())
            {
                foreach (Type contract in info.Contracts)
                {
                    GetInstance(info, info.ConcreteFor(contract));
                }
            }
        }

        private BindInfo AddBinding(params Type[] contractTypes)
        {
            var info = new BindInfo();
            foreach (Type contract in contractTypes)
            {
                info.Contracts.Add(contract);
                if (!_bindings.TryGetValue(contract, out List<BindInfo> list))
                {
                    _bindings[contract] = list = new List<BindInfo>();
                }
                list.Add(info);
            }
            _allBindings.Add(info);
            return info;
        }

        // ---- Resolving ----

        public TContract Resolve<TContract>()
        {
            return (TContract)Resolve(typeof(TContract));
        }

        public object Resolve(Type contractType)
        {
            if (!TryResolveInternal(contractType, out object result))
            {
                throw new ZenjectException("Unable to resolve '" + contractType.FullName + "': nothing is bound to it");
            }
            return result;
        }

        public TContract TryResolve<TContract>() where TContract : class
        {
            return (TContract)TryResolve(typeof(TContract));
        }

        public object TryResolve(Type contractType)
        {
            TryResolveInternal(contractType, out object result);
            return result;
        }

        private bool IsSelf(Type contractType)
        {
            return contractType == typeof(DiContainer) || contractType == typeof(IInstantiator);
        }

        private bool TryResolveInternal(Type contractType, out object result)
        {
            result = null;
            if (IsSelf(contractType))
            {
                result = this;
                return true;
            }
            // Only the exact contract type is looked up here, with no parent container behind it;
            // Zenject, by contrast, falls back to parent containers and can fill a List<T> with
            // every binding of T.
            if (!_bindings.TryGetValue(contractType, out List<BindInfo> list) || list.Count == 0)
            {
                return false;
            }
            if (list.Count > 1)
            {
                throw new ZenjectException("Found multiple bindings for '" + contractType.FullName + "' where only one was expected");
            }
            result = GetInstance(list[0], list[0].ConcreteFor(contractType));
            return true;
        }

        private object GetInstance(BindInfo info, Type concrete)
        {
            if (info.Single && info.Singletons.TryGetValue(concrete, out object existing))
            {
                // A scene object found in the hierarchy is looked up again once its scene is gone.
                bool gone = info.Source == SourceKind.ComponentInHierarchy && existing as Object == null;
                if (!gone)
                {
                    return existing;
                }
            }
            if (!_creating.Add((info, concrete)))
            {
                throw new ZenjectException("Circular dependency while creating '" + concrete.FullName + "'");
            }
            try
            {
                Action<object> register = o =>
                {
                    if (info.Single)
                    {
                        info.Singletons[concrete] = o;
                    }
                };
                if (info.PoolItemType == null)
                {
                    return Create(info, concrete, register);
                }
                object pool = InstantiateInternal(concrete, null, register);
                ((IMemoryPoolSetup)pool).Setup(() => Create(info, info.PoolItemType, null), info.InitialSize);
                return pool;
            }
            finally
            {
                _creating.Remove((info, concrete));
            }
        }

        /// <summary>Makes one object from the binding's source; register receives it before its members are injected.</summary>
        private object Create(BindInfo info, Type concrete, Action<object> register)
        {
            switch (info.Source)
            {
                case SourceKind.Instance:
                    return info.Instance;
                case SourceKind.ScriptableObjectResource:
                    Object asset = Load(info.ResourcePath, concrete);
                    register?.Invoke(asset);
                    Inject(asset);
                    return asset;
                case SourceKind.Resource:
                    return Load(info.ResourcePath, concrete);
                case SourceKind.ComponentInNewPrefabResource:
                    Object prefab = Load(info.ResourcePath, concrete);
                    return InstantiatePrefabInternal(prefab, Group(info.GroupName), info.GameObjectName, concrete, register, null);
                case SourceKind.ComponentInHierarchy:
                    return FindInHierarchy(concrete)
                        ?? throw new ZenjectException("No component of type '" + concrete.FullName + "' in the loaded scenes");
                default:
                    return InstantiateInternal(concrete, null, register);
            }
        }

        private static Object Load(string path, Type type)
        {
            Object asset = Resources.Load(path, type);
            if (asset == null)
            {
                throw new ZenjectException("Could not load resource '" + path + "' as '" + type.FullName + "'");
            }
            return asset;
        }

        private Component FindInHierarchy(Type type)
        {
            // All loaded scenes are searched here, then the default parent, while Zenject's
            // hierarchy search looks only under the root objects of the container's own context.
            for (int i = 0; i < SceneManager.sceneCount; i++)
            {
                Scene scene = SceneManager.GetSceneAt(i);
                if (!scene.isLoaded)
                {
                    continue;
                }
                foreach (GameObject root in scene.GetRootGameObjects())
                {
                    Component found = root.GetComponentInChildren(type, true);
                    if (found != null)
                    {
                        return found;
                    }
                }
            }
            Transform parent = Alive(DefaultParent);
            return parent == null ? null : parent.gameObject.GetComponentInChildren(type, true);
        }

        private Transform Group(string groupName)
        {
            Transform parent = Alive(DefaultParent);
            if (groupName == null)
            {
                return parent;
            }
            if (_groups.TryGetValue(groupName, out Transform group) && group != null)
            {
                return group;
            }
            group = new GameObject(groupName).transform;
            if (parent != null)
            {
                group.SetParent(parent, false);
            }
            _groups[groupName] = group;
            return group;
        }

        private static Transform Alive(Transform transform)
        {
            return transform != null ? transform : null;
        }

        // ---- Instantiating ----

        public T Instantiate<T>(IEnumerable<object> extraArgs = null)
        {
            return (T)Instantiate(typeof(T), extraArgs);
        }

        public object Instantiate(Type concreteType, IEnumerable<object> extraArgs = null)
        {
            return InstantiateInternal(concreteType, extraArgs, null);
        }

        /// <summary>Clones the prefab inactive, injects all its MonoBehaviours, then activates it (Awake runs then).</summary>
        public GameObject InstantiatePrefab(Object prefab, Transform parentTransform = null)
        {
            return (GameObject)InstantiatePrefabInternal(prefab, parentTransform, null, null, null, null);
        }

        public T InstantiatePrefabForComponent<T>(Object prefab, Transform parentTransform = null, IEnumerable<object> extraArgs = null)
        {
            return (T)InstantiatePrefabInternal(prefab, parentTransform, null, typeof(T), null, extraArgs);
        }

        private object InstantiateInternal(Type type, IEnumerable<object> extraArgs, Action<object> register)
        {
            if (type.IsAbstract || type.IsInterface)
            {
                throw new ZenjectException("Cannot instantiate abstract type or interface '" + type.FullName + "': bind it to a concrete type");
            }
            if (typeof(Component).IsAssignableFrom(type))
            {
                throw new ZenjectException("Cannot construct component '" + type.FullName + "': bind it from a prefab or the hierarchy");
            }
            List<object> args = extraArgs?.ToList() ?? new List<object>();
            ConstructorInfo ctor = ChooseConstructor(type);
            object[] values = ctor.GetParameters().Select(p => ResolveDependency(p.ParameterType, p.IsOptional, args, type).Value).ToArray();
            object instance = Invoke(() => ctor.Invoke(values));
            register?.Invoke(instance);
            // Extra arguments that no constructor parameter or member took are silently dropped
            // here, whereas Zenject throws when passed arguments go unused.
            InjectMembers(instance, args);
            return instance;
        }

        private static ConstructorInfo ChooseConstructor(Type type)
        {
            ConstructorInfo[] ctors = type.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            return ctors.FirstOrDefault(c => c.IsDefined(typeof(InjectAttribute), true))
                ?? (ctors.Length == 1 ? ctors[0] : null)
                ?? ctors.OrderBy(c => c.IsPublic ? 0 : 1).ThenBy(c => c.GetParameters().Length).First();
        }

        private object InstantiatePrefabInternal(Object prefab, Transform parent, string name, Type componentType,
            Action<object> register, IEnumerable<object> extraArgs)
        {
            GameObject source = prefab as GameObject;
            if (source == null && prefab is Component component && component != null)
            {
                source = component.gameObject;
            }
            if (source == null)
            {
                throw new ZenjectException("Prefab is null" + (componentType == null ? "" : " (instantiating '" + componentType.FullName + "')"));
            }
            bool wasActive = source.activeSelf;
            source.SetActive(false);
            GameObject clone;
            try
            {
                clone = Object.Instantiate(source, parent != null ? parent : Alive(DefaultParent));
            }
            finally
            {
                source.SetActive(wasActive);
            }
            if (name != null)
            {
                clone.name = name;
            }
            Component result = null;
            if (componentType != null)
            {
                result = clone.GetComponentInChildren(componentType, true);
                if (result == null)
                {
                    throw new ZenjectException("Prefab '" + source.name + "' has no component of type '" + componentType.FullName + "'");
                }
                register?.Invoke(result);
            }
            foreach (MonoBehaviour behaviour in clone.GetComponentsInChildren<MonoBehaviour>(true))
            {
                Inject(behaviour, behaviour == result ? extraArgs : null);
            }
            clone.SetActive(wasActive);
            return componentType == null ? clone : result;
        }

        // ---- Injecting ----

        public void Inject(object injectable)
        {
            Inject(injectable, null);
        }

        /// <summary>Fills the [Inject] fields, properties and methods of the object (base classes first).</summary>
        public void Inject(object injectable, IEnumerable<object> extraArgs)
        {
            InjectMembers(injectable, extraArgs?.ToList() ?? new List<object>());
        }

        private void InjectMembers(object target, List<object> args)
        {
            foreach (MemberInfo member in InjectableMembers(target.GetType()))
            {
                bool optional = member.GetCustomAttribute<InjectAttribute>(true).Optional;
                switch (member)
                {
                    case FieldInfo field:
                        (bool found, object value) = ResolveDependency(field.FieldType, optional, args, target.GetType());
                        if (found)
                        {
                            field.SetValue(target, value);
                        }
                        break;
                    case PropertyInfo property:
                        (found, value) = ResolveDependency(property.PropertyType, optional, args, target.GetType());
                        if (found)
                        {
                            property.SetValue(target, value);
                        }
                        break;
                    case MethodInfo method:
                        object[] values = method.GetParameters()
                            .Select(p => ResolveDependency(p.ParameterType, optional || p.IsOptional, args, target.GetType()).Value).ToArray();
                        Invoke(() => method.Invoke(target, values));
                        break;
                }
            }
        }

        private static List<MemberInfo> InjectableMembers(Type type)
        {
            if (_injectMembers.TryGetValue(type, out List<MemberInfo> members))
            {
                return members;
            }
            var chain = new List<Type>();
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                chain.Insert(0, t);
            }
            members = new List<MemberInfo>();
            foreach (Type t in chain)
            {
                members.AddRange(t.GetFields(MemberFlags).Where(f => f.IsDefined(typeof(InjectAttribute), true)));
                members.AddRange(t.GetProperties(MemberFlags).Where(p => p.IsDefined(typeof(InjectAttribute), true) && p.CanWrite));
            }
            foreach (Type t in chain)
            {
                members.AddRange(t.GetMethods(MemberFlags).Where(m => m.IsDefined(typeof(InjectAttribute), true)));
            }
            _injectMembers[type] = members;
            return members;
        }

        /// <summary>Takes a matching extra argument first, then the container's binding.</summary>
        private (bool Found, object Value) ResolveDependency(Type type, bool optional, List<object> args, Type owner)
        {
            int index = args.FindIndex(a => a != null && type.IsInstanceOfType(a));
            if (index >= 0)
            {
                object arg = args[index];
                args.RemoveAt(index);
                return (true, arg);
            }
            if (TryResolveInternal(type, out object result))
            {
                return (true, result);
            }
            if (optional)
            {
                return (false, type.IsValueType ? Activator.CreateInstance(type) : null);
            }
            throw new ZenjectException("Unable to resolve '" + type.FullName + "' while injecting into '" + owner.FullName + "': nothing is bound to it");
        }

        private static object Invoke(Func<object> call)
        {
            try
            {
                return call();
            }
            catch (TargetInvocationException exception) when (exception.InnerException != null)
            {
                ExceptionDispatchInfo.Capture(exception.InnerException).Throw();
                throw;
            }
        }
    }
}
