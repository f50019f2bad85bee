// Stand-in for Zenject's factories (IFactory, PlaceholderFactory, Factory, PrefabFactory used by src/).
using UnityEngine;
using Object = UnityEngine.Object;

namespace Zenject
{
    public interface IFactory
    {
    }

    public interface IFactory<TValue> : IFactory
    {
        TValue Create();
    }

    /// <summary>Base of the factories bound with BindFactory; Create builds a TValue through the container.</summary>
    public class PlaceholderFactory<TValue> : IFactory<TValue>
    {
        [Inject]
        private DiContainer _container;

        public virtual TValue Create()
        {
            return _container.Instantiate<TValue>();
        }
    }

    public class Factory<TValue> : PlaceholderFactory<TValue>
    {
    }

    /// <summary>Instantiates a prefab through the container (injected) and returns its T component.</summary>
    public class PrefabFactory<T>
    {
        [Inject]
        private DiContainer _container;

        public T Create(Object prefab)
        {
            return _container.InstantiatePrefabForComponent<T>(prefab);
        }

        /// <summary>Loads the prefab from a Resources path first.</summary>
        public T Create(string prefabResourcePath)
        {
            Object prefab = Resources.Load(prefabResourcePath, typeof(T));
            if (prefab == null)
            {
                throw new ZenjectException("Could not load prefab '" + prefabResourcePath + "' for '" + typeof(T).FullName + "'");
            }
            return Create(prefab);
        }
    }
}
