using System;
using System.IO;
using Galdelio.Assets.Code.Galdelio.Game.Services;
using Galdelio.Hosting;
using Zenject;
using Xunit;

namespace Galdelio.Tests
{
    /// <summary>The start as the host runs it: its own scenes, the project context and the title screen or the scene named.</summary>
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
        public void AProceduralSceneStartedOnItsOwnIsPlaytested()
        {
            Environment.SetEnvironmentVariable("GALDELIO_DATA_PATH", Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()));
            Environment.SetEnvironmentVariable("GALDELIO_EDITOR", "1");
            try
            {
                Host.Start("Lantern Rock");
            }
            finally
            {
                Environment.SetEnvironmentVariable("GALDELIO_EDITOR", null);
            }
            var screen = Host.Execute("show");

            // A temporary captain, and the locomotive the scene's radius below its centre.
            Assert.Equal("Test character", ProjectContext.Instance.Container.Resolve<ICharacterService>().CurrentCharacter.Name);
            Assert.Contains("locomotive at (0.00, -300.00, 0.00)\n", screen);
        }
    }
}
