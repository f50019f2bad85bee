/*
 * Drives a hosted game through text commands to check the editor-only tools in a new game. NewGame
 * starts the host on a random temporary data path with GALDELIO_EDITOR set, clicks through the
 * opening screens, and returns the character service resolved from the Zenject project container.
 * Host.Execute returns the resulting screen text, which the tests search for expected strings.
 */
using System;
using System.IO;
using System.Linq;
using Galdelio.Assets.Code.Galdelio.Game.Services;
using Galdelio.Hosting;
using Priderel.Core.DataInterfaces;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Xunit;

namespace Galdelio.Tests
{
    /// <summary>The editor's tools in a new game: the debug panel, tutorials and the world label tester.</summary>
    [Collection("Engine")]
    public class DebugTutorialTests
    {
        private static ICharacterService NewGame()
        {
            // Each call picks a new random folder, so no game starts from data left by an earlier
            // test.
            Environment.SetEnvironmentVariable("GALDELIO_DATA_PATH", Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()));
            Environment.SetEnvironmentVariable("GALDELIO_EDITOR", "1");
            try
            {
                Host.Start();
                Host.Execute("click New Game");
                Host.Execute("wait 300");
                // The opening storylet pauses the game until it is left.
                Host.Execute("click Cast off");
                Host.Execute("wait 60");
                Host.Execute("click Onwards!");
                Host.Execute("wait 60");
                Host.Execute("click CloseButton");
                Host.Execute("wait 60");
            }
            finally
            {
                // Only the editor flag is cleared, and inside finally, so it is cleared even when
                // a click fails; the data path stays set.
                Environment.SetEnvironmentVariable("GALDELIO_EDITOR", null);
            }
            return ProjectContext.Instance.Container.Resolve<ICharacterService>();
        }

        [Fact]
        public void TheDebugPanelAdjustsTheDate()
        {
            var captain = NewGame().CurrentCharacter;
            // The date quality is found by name in the repository resolved from the same container
            // as the character service.
            var date = ProjectContext.Instance.Container.Resolve<IQualityRepository>().GetAll().First(q => q.Name == "Date");

            Host.Execute("press Debug");
            Host.Execute("wait 2");
            // Set with the field empty throws (logged, as Unity logs it); the button still sets the date after.
            Host.Execute("click SetButton #1");
            Host.Execute("set inputField #1 = 40");
            Host.Execute("click SetButton #1");
            Host.Execute("set inputField #1 = 2");
            var screen = Host.Execute("click PlusButton");

            // 40 set through the field plus 2 added with the plus button gives 42, both in the
            // character and on the screen.
            Assert.Equal(42, captain.GetQualityLevel(date));
            Assert.Contains("Date <b>42</b>", screen);
        }

        [Fact]
        public void ATouchedTutorialIsReadAndNotShownAgain()
        {
            var captain = NewGame().CurrentCharacter;
            var screen = Host.Execute("load Tutorial Test");

            Assert.Contains("Tutorial: Press <sprite name=\"key_f\">", screen);
            // Tutorial id 7 is recorded as viewed as soon as it shows. Holding vertical movement
            // dismisses it, and loading the scene again does not bring it back.
            Assert.Contains(7, captain.TutorialState.TutorialsViewed);
            Host.Execute("hold Move_Vertical 1");
            Assert.DoesNotContain("Tutorial:", Host.Execute("wait 240"));
            Assert.DoesNotContain("Tutorial:", Host.Execute("load Tutorial Test"));
        }

        [Fact]
        public void TheWorldLabelTestPassesWhenItsLabelIsDiscovered()
        {
            NewGame();
            var passes = 0;
            // Counts Unity log messages exactly equal to "IntegrationTest Pass". None may arrive
            // right after loading, and at least one must arrive after the wait.
            Application.logMessageReceived += (message, stack, type) => passes += message == "IntegrationTest Pass" ? 1 : 0;
            Host.Execute("load World Label Test");
            Assert.Equal(0, passes);

            Host.Execute("wait 90");

            Assert.True(passes > 0);
        }
    }
}
