/*
 * Creates presenters from Resources prefabs through the Zenject container, so their injected
 * members get filled. Each factory learns the prefab path once: it adds T to a temporary inactive
 * GameObject, reads PrefabPath, destroys the temporary object, and caches the path. An optional
 * suffix is appended to the path to choose a prefab variant.
 */
using System;
using Galdelio.Assets.Code.Galdelio.UI.Interfaces;
using UnityEngine;
using Zenject;

namespace Galdelio.Assets.Code.Galdelio.UI.BaseClasses
{
    public class PresenterFactory<T, TInterface> : 
        IPresenterFactory<TInterface> where T : MonoBehaviour, TInterface, new () where TInterface : IPresenter
    {
        private readonly DiContainer _diContainer;
        private string _prefabPath;

        public PresenterFactory(DiContainer diContainer)
        {
            _diContainer = diContainer;
        }

        public TInterface Create(Transform transform, string prefabSuffix = null)
        {
            if (string.IsNullOrEmpty(_prefabPath))
            {
                T component;
                GameObject go;
                try
                {
                    go = new GameObject("dummy game object for: " + typeof(T).Name);
                    // Deactivated before AddComponent so T's Awake does not run while only its
                    // path is read.
                    go.SetActive(false);
                    component = go.AddComponent<T>();
                }
                catch (Exception ex)
                {
                    throw new Exception(typeof(T).Name + " probably has a constructor with parameters. You need to remove this and do DI with [Inject] on properties", ex);
                }
                
                _prefabPath = component.PrefabPath;
                GameObject.Destroy(go);
            }
            // The suffix is appended directly; e.g. a path "UI/Panel" with suffix "Large" loads
            // "UI/PanelLarge".
            return Create(string.IsNullOrEmpty(prefabSuffix) ? _prefabPath : _prefabPath + prefabSuffix, transform);
        }

        public TInterface Create(GameObject parent)
        {
            return Create(parent.transform);
        }

        private TInterface Create(string path, Transform parent)
        {
            // Loads by the path relative to a Resources folder, and returns null when nothing of
            // type T is found there.
            var prefab = Resources.Load<T>(path);
            return _diContainer.InstantiatePrefabForComponent<T>(prefab, parent);
        }
    }
}
