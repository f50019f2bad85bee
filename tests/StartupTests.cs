/*
 * Loads a Startup-driven Init Game, unloads it and loads it again additively, then checks that the
 * UI scene was built only once and that one of each scene remains.
 */
using System.Linq;
using Galdelio.Assets.Code.Galdelio.Game.Setup;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Galdelio.Tests
{
    /// <summary>Tests driving the engine's static state (EngineLoop, scenes) run in this collection, one at a time.</summary>
    [CollectionDefinition("Engine", DisableParallelization = true)]
    public class EngineCollection
    {
    }

    [Collection("Engine")]
    public class StartupTests
    {
        [Fact]
        public void EnteringInitGameAgainDoesNotLoadTheUiSceneTwice()
        {
            // Clears the engine's static state, so only the two scenes registered below exist and
            // no earlier test's scenes linger.
            EngineLoop.Reset();
            var uiBuilds = 0;
            SceneManager.RegisterScene("Init Game", scene => new GameObject("Startup").AddComponent<Startup>().UISceneName = "UI");
            SceneManager.RegisterScene("UI", scene => uiBuilds++);

            SceneManager.LoadScene("Init Game");
            // Five steps give Startup time to run and request its UI scene.
            for (var i = 0; i < 5; i++) EngineLoop.Step();
            SceneManager.UnloadSceneAsync("Init Game");
            SceneManager.LoadScene("Init Game", LoadSceneMode.Additive);
            for (var i = 0; i < 5; i++) EngineLoop.Step();

            Assert.Equal(1, uiBuilds);
            var names = Enumerable.Range(0, SceneManager.sceneCount).Select(i => SceneManager.GetSceneAt(i).name).ToList();
            Assert.Equal(new[] { "UI", "Init Game" }, names);
        }
    }
}
