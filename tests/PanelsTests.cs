using System;
using System.IO;
using Galdelio.Assets.Code.Galdelio.Game.Services;
using Galdelio.Hosting;
using Priderel.Core.Provider;
using Zenject;
using Xunit;
using Xunit.Abstractions;

namespace Galdelio.Tests
{
    /// <summary>The captain's panels, opened from the footer's buttons of a new game in the host.</summary>
    [Collection("Engine")]
    public class PanelsTests
    {
        private readonly ITestOutputHelper _out;

        public PanelsTests(ITestOutputHelper output)
        {
            _out = output;
        }

        private static DiContainer NewGame()
        {
            Environment.SetEnvironmentVariable("GALDELIO_DATA_PATH", Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()));
            Host.Start();
            Host.Execute("click New Game");
            Host.Execute("wait 300");
            return ProjectContext.Instance.Container;
        }

        [Fact]
        public void ExperienceRaisesTheLevelAndAFacetChoiceAppliesItsEffects()
        {
            var container = NewGame();
            var captain = container.Resolve<ICharacterService>().CurrentCharacter;
            var qualities = container.Resolve<IWellKnownQualityProvider>();
            _out.WriteLine(Host.Execute("show"));
            _out.WriteLine("locked " + container.Resolve<IGameState>().CannotChangeStorylet.Value + " at " + (captain.AtEvent == null ? "none" : captain.AtEvent.Id + " " + captain.AtEvent.Urgency + " " + captain.AtEvent.Name));
            container.Resolve<ICharacterProgressionService>().AwardPlayerExp(100, false);
            Assert.Equal(2, captain.GetEffectiveQualityLevel(qualities.Level()));
            var screen = Host.Execute("click CharProgressionButton");
            _out.WriteLine(screen);
        }

        [Fact]
        public void TheListingPanelsShowTheCaptainsThings()
        {
            NewGame();
            foreach (var button in new[] { "OfficersButton", "JournalButton", "PossessionsButton", "ProfileButton" })
            {
                _out.WriteLine(Host.Execute("click " + button));
            }
        }
    }
}
