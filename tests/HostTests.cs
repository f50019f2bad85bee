using System;
using System.IO;
using Galdelio.Hosting;
using Xunit;

namespace Galdelio.Tests
{
    /// <summary>The start as the host runs it: its own scenes, the project context and the title screen.</summary>
    [Collection("Engine")]
    public class HostTests
    {
        [Fact]
        public void TheTitleScreenShowsItsMenu()
        {
            Environment.SetEnvironmentVariable("GALDELIO_DATA_PATH", Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()));
            Host.Start();

            var screen = Host.Execute("show");

            foreach (var label in new[] { "Continue", "New Game", "Load Game", "Options", "Exit to Desktop" })
            {
                Assert.Contains(": " + label + "\n", screen);
            }
            // With no saves, only New Game, Options and Exit can be clicked.
            Assert.Equal(3, screen.Split("[button]").Length - 1);
        }
    }
}
