// Stand-in for Zenject's bind statements (the Bind/To/From/As fluent API used by src/).
using System;
using System.Collections.Generic;
using System.Linq;

namespace Zenject
{
    internal enum SourceKind
    {
        New,
        Instance,
        ScriptableObjectResource,
        Resource,
        ComponentInNewPrefabResource,
        ComponentInHierarchy
    }

    /// <summary>One bind statement: its contracts, concretes, source and scope.</summary>
    internal class BindInfo
    {
        public readonly List<Type> Contracts = new List<Type>();
        public readonly List<Type> Concretes = new List<Type>();
        public SourceKind Source;
        public object Instance;
        public string ResourcePath;
        public string GameObjectName;
        public string GroupName;
        public bool Single;
        public bool NonLazy;
        // Set by BindMemoryPool: the source settings then describe the pool's items.
        public Type PoolItemType;
        public int InitialSize;
        // AsSingle: one instance per concrete type, shared by all contracts of the statement.
        public readonly Dictionary<Type, object> Singletons = new Dictionary<Type, object>();

        public Type ConcreteFor(Type contract)
        {
            if (Source == SourceKind.Instance && Instance != null)
            {
                return Instance.GetType();
            }
            if (Concretes.Count == 0)
            {
                return contract;
            }
            return Concretes.FirstOrDefault(contract.IsAssignableFrom) ?? Concretes[0];
        }
    }

    public class FromBinder
    {
        internal readonly BindInfo Info;

        internal FromBinder(BindInfo info)
        {
            Info = info;
        }

        public FromBinder FromNew()
        {
            Info.Source = SourceKind.New;
            return this;
        }

        public FromBinder FromInstance(object instance)
        {
            Info.Source = SourceKind.Instance;
            Info.Instance = instance;
            return this;
        }

        /// <summary>Loads the ScriptableObject asset at the Resources path and injects it.</summary>
        public FromBinder FromScriptableObjectResource(string resourcePath)
        {
            return From(SourceKind.ScriptableObjectResource, resourcePath);
        }

        /// <summary>Loads the asset at the Resources path as is (no injection).</summary>
        public FromBinder FromResource(string resourcePath)
        {
            return From(SourceKind.Resource, resourcePath);
        }

        /// <summary>Instantiates the prefab at the Resources path, injects it and returns the component.</summary>
        public FromBinder FromComponentInNewPrefabResource(string resourcePath)
        {
            return From(SourceKind.ComponentInNewPrefabResource, resourcePath);
        }

        /// <summary>Finds the component in the loaded scenes (inactive objects too).</summary>
        public FromBinder FromComponentInHierarchy()
        {
            return From(SourceKind.ComponentInHierarchy, null);
        }

        public FromBinder WithGameObjectName(string gameObjectName)
        {
            Info.GameObjectName = gameObjectName;
            return this;
        }

        /// <summary>New game objects go under a child of the container's default parent with this name.</summary>
        public FromBinder UnderTransformGroup(string groupName)
        {
            Info.GroupName = groupName;
            return this;
        }

        public FromBinder AsSingle()
        {
            Info.Single = true;
            return this;
        }

        public FromBinder AsCached()
        {
            return AsSingle();
        }

        public FromBinder AsTransient()
        {
            Info.Single = false;
            return this;
        }

        /// <summary>Resolved when the install ends, even if nothing asks for it.</summary>
        public FromBinder NonLazy()
        {
            Info.NonLazy = true;
            return this;
        }

        private FromBinder From(SourceKind source, string resourcePath)
        {
            Info.Source = source;
            Info.ResourcePath = resourcePath;
            return this;
        }
    }

    public class ConcreteBinderNonGeneric : FromBinder
    {
        internal ConcreteBinderNonGeneric(BindInfo info) : base(info)
        {
        }

        public FromBinder To(params Type[] concreteTypes)
        {
            foreach (Type concrete in concreteTypes)
            {
                if (Info.Contracts.Any(c => !c.IsAssignableFrom(concrete)))
                {
                    throw new ZenjectException("Type '" + concrete.FullName + "' does not derive from every contract of its binding");
                }
                Info.Concretes.Add(concrete);
            }
            return this;
        }

        public FromBinder ToSelf()
        {
            Info.Concretes.Clear();
            return this;
        }
    }

    public class ConcreteBinderGeneric<TContract> : ConcreteBinderNonGeneric
    {
        internal ConcreteBinderGeneric(BindInfo info) : base(info)
        {
        }

        public FromBinder To<TConcrete>() where TConcrete : TContract
        {
            return To(typeof(TConcrete));
        }
    }

    public class MemoryPoolInitialSizeBinder<TItemContract> : FromBinder
    {
        internal MemoryPoolInitialSizeBinder(BindInfo info) : base(info)
        {
        }

        public MemoryPoolInitialSizeBinder<TItemContract> WithInitialSize(int size)
        {
            Info.InitialSize = size;
            return this;
        }

        /// <summary>An empty pool grows by one item per Spawn (also the default).</summary>
        public MemoryPoolInitialSizeBinder<TItemContract> ExpandByOneAtATime()
        {
            return this;
        }
    }
}
