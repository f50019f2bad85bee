using System;
using System.IO;
using System.Linq;
using Galdelio.Assets.Code.Galdelio.Game.Config;
using Galdelio.Assets.Code.Galdelio.Game.Services;
using Galdelio.Assets.Code.Galdelio.UI.Interfaces;
using Galdelio.Assets.Code.Galdelio.UI.Presenters.Hold;
using Galdelio.Assets.Code.Galdelio.UI.Presenters.HUD;
using Galdelio.Hosting;
using Priderel.Core.DataInterfaces;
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
            // The starting Must event locks the footer until it is played.
            Host.Execute("click Cast off");
            Host.Execute("wait 40");
            Host.Execute("click Onwards!");
            Host.Execute("wait 40");
            return ProjectContext.Instance.Container;
        }

        private string Run(string command)
        {
            var screen = Host.Execute(command);
            _out.WriteLine("> " + command + "\n" + screen);
            Assert.DoesNotContain("error:", screen);
            return screen;
        }

        [Fact]
        public void ExperienceRaisesTheLevelAndAFacetChoiceAppliesItsEffects()
        {
            var container = NewGame();
            var captain = container.Resolve<ICharacterService>().CurrentCharacter;
            var qualities = container.Resolve<IWellKnownQualityProvider>();
            var iron = captain.GetEffectiveQualityLevel(qualities.Iron());
            var hearts = captain.GetEffectiveQualityLevel(qualities.Hearts());
            var spent = captain.GetEffectiveQualityLevel(qualities.LevelSpend());

            // The next level is reached at its total in the level progression asset, and not one point before.
            var progression = container.Resolve<ICharacterProgressionService>();
            var level = captain.GetEffectiveQualityLevel(qualities.Level());
            var next = container.Resolve<ILevelProgression>().LevelProgression.First(x => x.Stature == level + 1);
            progression.AwardPlayerExp(next.TotalExpRequired - 1 - progression.CurrentExperience(), false);
            Assert.Equal(level, captain.GetEffectiveQualityLevel(qualities.Level()));
            progression.AwardPlayerExp(1, true);
            Assert.Equal(level + 1, captain.GetEffectiveQualityLevel(qualities.Level()));

            var screen = Run("click CharProgressionButton");
            Assert.Contains("Name: Iron Will\n", screen);
            Assert.Contains("Name: Silver Tongue\n", screen);
            screen = Run("click Iron Will");
            Assert.Contains("Name: Through faith\n", screen);
            // The second twist's button (after the wilderness's storylet in the panel behind): Through faith (Hearts +1) on top of Iron Will's own effects (Iron Will, Iron +1).
            Run("click Button #5");
            Assert.Equal(spent + 1, captain.GetEffectiveQualityLevel(qualities.LevelSpend()));
            Assert.Equal(1, captain.GetEffectiveQualityLevel(container.Resolve<IQualityRepository>().Get(70)));
            Assert.Equal(iron + 1, captain.GetEffectiveQualityLevel(qualities.Iron()));
            Assert.Equal(hearts + 1, captain.GetEffectiveQualityLevel(qualities.Hearts()));
            // The panel rebuilds with the new base stats, and the choice fades out.
            screen = Run("wait 40");
            Assert.Contains("Iron: " + (iron + 1) + "\n", screen);
            Assert.DoesNotContain("Through faith", screen);
            // Close fades the panel out, then destroys it and unpauses the game.
            Run("click Close");
            Assert.DoesNotContain("Iron Will", Run("wait 40"));
            Assert.False(container.Resolve<IGameState>().GamePaused.Value);
        }

        [Fact]
        public void TheListingPanelsShowTheCaptainsThings()
        {
            var container = NewGame();
            var captain = container.Resolve<ICharacterService>().CurrentCharacter;
            var repository = container.Resolve<IQualityRepository>();
            // A quest with its objective, a curiosity and a facet, as storylets give them.
            foreach (var id in new[] { 60, 61, 17, 70 })
            {
                captain.AcquireQuality(repository.Get(id), 1);
            }

            var screen = Run("click OfficersButton");
            Assert.Contains("Title: Officers\n", screen);
            Assert.Contains("First Officer (1)", screen);
            Run("click CloseButton");
            screen = Run("click JournalButton");
            Assert.Contains("Name: A Letter for Lantern Rock\n", screen);
            // Expanding the quest shows its objective's text.
            Assert.Contains(": Reach Lantern Rock with the letter.\n", Run("click HeaderButton"));
            screen = Run("click PossessionsButton");
            Assert.DoesNotContain("A Letter for Lantern Rock", screen);
            Assert.Contains("Title: Misc\n", screen);
            Assert.DoesNotContain("QuantityText", screen);
            // Expanding the group shows each possession with its count.
            screen = Run("click HeaderButton");
            Assert.Contains("QuantityText: 1\n", screen);
            screen = Run("click ProfileButton");
            Assert.DoesNotContain("Key of Dreams", screen);
            Assert.Contains("Name: Captain\n", screen);
            // The facet's entry shows no level.
            Assert.Contains("Text: <b>Iron Will</b>\nYou do not bend.\nTitle: \n", Run("click HeaderButton"));
        }

        [Fact]
        public void TheHudCountsCrewAgainstQuartersAndAFooterButtonClicksOnce()
        {
            var container = NewGame();
            var captain = container.Resolve<ICharacterService>().CurrentCharacter;
            var qualities = container.Resolve<IWellKnownQualityProvider>();
            captain.AcquireQualityAtExplicitLevel(qualities.Crew(), 3);
            Assert.Contains("CrewValueText: 3/" + captain.GetEffectiveQualityLevel(qualities.Quarters()) + "\n", Run("wait 1"));

            // Experience redraws the footer's bar; its buttons still sound one click each.
            container.Resolve<ICharacterProgressionService>().AwardPlayerExp(1, false);
            var footer = UnityEngine.Object.FindObjectOfType<FooterPresenter>();
            footer.JournalButton.onClick.Invoke();
            Assert.Equal(1, UnityEngine.Object.FindObjectsOfType<UnityEngine.AudioSource>().Count(s => s.clip == footer.ClickSFX && s.isActiveAndEnabled));
        }

        [Fact]
        public void AStoryletOpeningOverTwoPanelsPushesOneLeftAndClosesTheOther()
        {
            var container = NewGame();
            Run("click CloseButton");
            Run("wait 10");
            Run("click JournalButton");
            Run("click HoldButton");

            // The wreck's must event, as interacting with it opens it.
            container.Resolve<IStoryletController>().GoToDiscoveryMustEvent(300);
            var screen = Run("wait 40");
            Assert.Contains("Title: A Drifting Wreck\n", screen);
            Assert.Contains("Title: Journal\n", screen);
            Assert.Null(UnityEngine.Object.FindObjectOfType<HoldPresenter>());
        }
    }
}
