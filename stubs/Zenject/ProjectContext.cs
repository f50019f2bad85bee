// Stand-in for Zenject's ProjectContext: the root container and the injection of loaded scenes.
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Zenject
{
    /// <summary>
    /// The host calls Create with its installers once at start. The context object survives scene
    /// loads and parents what the container creates; every scene that loads gets its MonoBehaviours
    /// injected before their Awake (SceneManager.BeforeSceneAwake).
    /// </summary>
    public class ProjectContext : MonoBehaviour
    {
        public static ProjectContext Instance { get; private set; }

        public static bool HasInstance => Instance != null;

        public DiContainer Container { get; private set; }

        /// <summary>Creates the context (replacing an earlier one), runs the installers and resolves NonLazy bindings.</summary>
        public static ProjectContext Create(params MonoInstaller[] installers)
        {
            if (Instance != null)
            {
                Destroy(Instance.gameObject);
            }
            var gameObject = new GameObject("ProjectContext");
            DontDestroyOnLoad(gameObject);
            ProjectContext context = gameObject.AddComponent<ProjectContext>();
            context.Container = new DiContainer { DefaultParent = gameObject.transform };
            Instance = context;
            SceneManager.BeforeSceneAwake -= OnBeforeSceneAwake;
            SceneManager.BeforeSceneAwake += OnBeforeSceneAwake;
            EngineLoop.Resetting -= OnReset;
            EngineLoop.Resetting += OnReset;
            foreach (MonoInstaller installer in installers)
            {
                context.Container.Inject(installer);
                installer.InstallBindings();
            }
            context.Container.ResolveRoots();
            return context;
        }

        /// <summary>Injects every MonoBehaviour of the scene, inactive ones and children too.</summary>
        public void InjectScene(Scene scene)
        {
            foreach (GameObject root in scene.GetRootGameObjects())
            {
                foreach (MonoBehaviour behaviour in root.GetComponentsInChildren<MonoBehaviour>(true))
                {
                    Container.Inject(behaviour);
                }
            }
        }

        private static void OnReset()
        {
            Instance = null;
        }

        private static void OnBeforeSceneAwake(Scene scene)
        {
            if (Instance != null)
            {
                Instance.InjectScene(scene);
            }
        }
    }
}
