/*
 * Creates prefab instances through the Zenject container so their components receive injection,
 * and returns the requested component. The path overload loads the prefab from Resources and
 * passes it to the parent overload.
 */
using UnityEngine;
using Zenject;
using Object = UnityEngine.Object;

namespace Galdelio.Assets.Code.Galdelio.Game.Services
{
    public class Instantiator : IInstantiator
    {
        private readonly DiContainer _container;

        public Instantiator(DiContainer container)
        {
            _container = container;
        }

        public T Instantiate<T>(Transform parent, GameObject prefab) where T : Component
        {
            return _container.InstantiatePrefabForComponent<T>(prefab, parent);
        }
        
        public T Instantiate<T>(GameObject prefab) where T : Component
        {
            return _container.InstantiatePrefabForComponent<T>(prefab);
        }

        public T Instantiate<T>(Transform parent, string prefabPath) where T : Component
        {
            // The as cast gives null if nothing loads at the path or the asset is not a
            // GameObject.
            var prefab = Resources.Load(prefabPath) as GameObject;
            return Instantiate<T>(parent, prefab);
        }
    }
}
