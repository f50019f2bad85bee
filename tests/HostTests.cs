using System;
using System.IO;
using Galdelio.Assets.Code.Galdelio.Game.Config;
using Galdelio.Assets.Code.Galdelio.Game.Services;
using Galdelio.Hosting;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;
using Xunit;

namespace Galdelio.Tests
{
    /// <summary>The start as the host runs it: its own scenes, the project context and the title screen.</summary>
    [Collection("Engine")]
    public class HostTests
    {
        private static string Start()
        {
            Environment.SetEnvironmentVariable("GALDELIO_DATA_PATH", Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()));
            Host.Start();
            return Host.Execute("show");
        }

        [Fact]
        public void TheTitleScreenShowsItsMenu()
        {
            var screen = Start();

            foreach (var label in new[] { "Continue", "New Game", "Load Game", "Options", "Exit to Desktop" })
            {
                Assert.Contains(": " + label + "\n", screen);
            }
            // With no saves, only New Game, Options and Exit can be clicked.
            Assert.Equal(3, screen.Split("[button]").Length - 1);
        }

        [Fact]
        public void NewGameMakesACaptainAndEntersInitGame()
        {
            Start();
            Host.Execute("click New Game");
            var screen = Host.Execute("wait 300");

            var container = ProjectContext.Instance.Container;
            var captain = container.Resolve<ICharacterService>().CurrentCharacter;
            var config = container.Resolve<IConfiguration>();
            Assert.Equal(config.DefaultPlayerName, captain.Name);
            Assert.NotNull(captain.GeneratedWorld);
            Assert.True(SceneManager.GetSceneByName("Init Game").isLoaded);
            Assert.False(SceneManager.GetSceneByName("Title Screen").isLoaded);
            // The HUD shows the qualities the starting persona gave (the hull at its maximum), the footer its buttons.
            Assert.Contains("HullValueText: 60/60\n", screen);
            Assert.Contains("MenuButton [button]", screen);
            var locomotive = UnityEngine.Object.FindObjectOfType<PlayerController>().transform.position;
            Assert.True(Vector2.Distance(locomotive, config.PlayerStartLocation) < 1f);
        }
    }
}
