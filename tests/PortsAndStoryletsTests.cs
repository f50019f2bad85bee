/*
 * Drives a new game through Host commands (click a named control, wait, hold, release or press an
 * input), each of which returns the screen as text that the tests search. The tests also reach
 * into the Zenject project container to read or change the captain's qualities. NewGame must run
 * first in every test, since it starts the host and sets _container; DockAtPortAsh then plays
 * through the opening storylet to reach the port. Branch.DefaultRandom is static, so a test that
 * replaces it puts a fresh Random back afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Galdelio.Assets.Code.Galdelio.Game.Procedural_Generation.SceneBehaviourScripts;
using Galdelio.Assets.Code.Galdelio.Game.Services;
using Galdelio.Assets.Code.Galdelio.UI.Interfaces;
using Galdelio.Assets.Code.Galdelio.UI.Presenters.Storylets;
using Galdelio.Game.Data;
using Galdelio.Hosting;
using Priderel.Core;
using Priderel.Core.DataInterfaces;
using UnityEngine;
using Zenject;
using Xunit;

namespace Galdelio.Tests
{
    /// <summary>Ports and storylets on a new game started through the host.</summary>
    [Collection("Engine")]
    public class PortsAndStoryletsTests
    {
        /// <summary>
        /// Set by NewGame; Captain and Level fail until it has run.
        /// </summary>
        private DiContainer _container;

        private string NewGame()
        {
            // Each game gets its own random folder under the temp directory, so data saved by
            // another test isn't picked up.
            Environment.SetEnvironmentVariable("GALDELIO_DATA_PATH", Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()));
            Host.Start();
            Host.Execute("click New Game");
            // Taken after New Game is clicked, from the project-wide container that holds the
            // game's services.
            _container = ProjectContext.Instance.Container;
            // The screen returned after this wait shows the opening storylet.
            return Host.Execute("wait 300");
        }

        /// <summary>
        /// Read through the service on each use rather than stored, so it always gives the current
        /// character.
        /// </summary>
        private GaldelioCharacter Captain => _container.Resolve<ICharacterService>().CurrentCharacter;

        /// <summary>
        /// Looks the quality up by id and returns its effective level, which also counts equipment
        /// enhancements.
        /// </summary>
        private int Level(int qualityId) => Captain.GetEffectiveQualityLevel(_container.Resolve<IQualityRepository>().Get(qualityId));

        /// <summary>Plays the opening storylet, then docks at Port Ash as its trigger does (or flies there from the start).</summary>
        private string DockAtPortAsh(bool fly = false)
        {
            // Repeats the first test's clicks: cast off, go onwards and close the result, leaving
            // the must event behind.
            Host.Execute("click Cast off");
            Host.Execute("wait 40");
            Host.Execute("click Onwards!");
            Host.Execute("wait 40");
            Host.Execute("click CloseButton");
            Host.Execute("wait 10");
            if (!fly)
            {
                // Docks at once through the port's own Dock method, as its trigger would, without
                // flying there.
                UnityEngine.Object.FindObjectsOfType<PortBehaviour>().First(p => p.LandmarkName == "Port Ash").Dock();
                return Host.Execute("wait 40");
            }
            // North from the start at (0, -900), with no marauder nor rock in the way; released, the locomotive coasts to a stop inside the port.
            foreach (var agent in UnityEngine.Object.FindObjectsOfType<AgentController>()) UnityEngine.Object.Destroy(agent.gameObject);
            foreach (var rock in UnityEngine.Object.FindObjectsOfType<CircleCollider2D>().Where(c => c.name == "Obstacle")) UnityEngine.Object.Destroy(rock.gameObject);
            Host.Execute("hold Move_Vertical 1");
            Host.Execute("wait 180");
            Host.Execute("release Move_Vertical");
            return Host.Execute("wait 120");
        }

        private sealed class FixedRandom : System.Random
        {
            private readonly int _value;
            public FixedRandom(int value) { _value = value; }
            /// <summary>
            /// Only Next(int) is overridden, so every roll drawn that way returns the given value,
            /// while other Random methods behave as usual.
            /// </summary>
            public override int Next(int maxValue) => _value;
        }

        [Fact]
        public void TheStartingMustEventIsForcedAndADiscoveryOpensItsOwn()
        {
            var screen = NewGame();
            Assert.Contains("Title: The Maiden Voyage\n", screen);
            // The opening storylet is a must event, so the game flags that the storylet can't be
            // changed.
            Assert.True(_container.Resolve<IGameState>().CannotChangeStorylet.Value);

            Host.Execute("click Cast off");
            screen = Host.Execute("wait 40");
            Assert.Contains("Title: Under way\n", screen);
            Assert.Equal(0, Level(80));
            Host.Execute("click Onwards!");
            // The wreck is a discovery: it doesn't open from the storylet flow, only once the ship
            // has flown to it.
            Assert.DoesNotContain("A Drifting Wreck", Host.Execute("wait 40"));
            Host.Execute("click CloseButton");

            // Flown into, the Drifting Wreck prompts with the Interact key; interacting opens its must event, whose salvage gives the Key of Dreams.
            // Set off on the way from the start, so as not to stray out of the wreck's segment (which then unloads), with no marauder (spawned as
            // the locomotive arrives) nor rock in the way.
            var wreck = UnityEngine.Object.FindObjectsOfType<DiscoveryBehaviour>().Single(d => d.LandmarkName == "A Drifting Wreck");
            var player = UnityEngine.Object.FindObjectOfType<PlayerController>();
            var heading = (wreck.transform.position - player.transform.position).normalized;
            // Puts the ship 300 units back from the wreck, on the line running to it.
            player.transform.position = wreck.transform.position - heading * 300;
            // Turns the ship so that its local up faces the wreck: for a heading of (1, 0),
            // -atan2(1, 0) is -90°, which turns up (0, 1) to (1, 0).
            player.transform.rotation = Quaternion.Euler(0, 0, -Mathf.Atan2(heading.x, heading.y) * Mathf.Rad2Deg);
            Host.Execute("wait 1");
            foreach (var agent in UnityEngine.Object.FindObjectsOfType<AgentController>()) UnityEngine.Object.Destroy(agent.gameObject);
            foreach (var rock in UnityEngine.Object.FindObjectsOfType<CircleCollider2D>().Where(c => c.name == "Obstacle")) UnityEngine.Object.Destroy(rock.gameObject);
            Host.Execute("hold Move_Vertical 1");
            Host.Execute("wait 60");
            Host.Execute("release Move_Vertical");
            // Coming to rest by the wreck shows the Interact prompt, whose title carries the key's
            // sprite tag.
            Assert.Contains("Title: <sprite name=\"key_f\"> Interact\n", Host.Execute("wait 30"));
            Host.Execute("press Interact");
            Assert.Contains("Title: A Drifting Wreck\n", Host.Execute("wait 40"));
            Host.Execute("click Search the wreck");
            Assert.Contains("Title: Salvage\n", Host.Execute("wait 40"));
            // Quality 17 is the Key of Dreams that the salvage gives.
            Assert.Equal(1, Level(17));
        }

        [Fact]
        public void DockingShowsThePortAndUndockingReturnsToTheWilderness()
        {
            NewGame();
            var screen = DockAtPortAsh(true);
            Assert.True(_container.Resolve<IGameState>().IsDocked);
            // While docked, the setting and area both become 2, Port Ash's own; undocking below
            // takes them back to 1.
            Assert.Equal(2, Captain.Setting.Id);
            Assert.Equal(2, Captain.CurrentArea.Id);
            Assert.Contains("Port Ash", screen);
            // Haggling at the Docks and the Harbourmaster's Letter are open in Port Ash.
            Assert.Equal(2, _container.Resolve<IStoryletService>().GetStoryletsAvailableCount(Captain.Setting, Captain.CurrentArea));

            // Flying on out of the port undocks.
            Host.Execute("hold Move_Vertical 1");
            Host.Execute("wait 120");
            Assert.False(_container.Resolve<IGameState>().IsDocked);
            Assert.Equal(1, Captain.Setting.Id);
            Assert.Equal(1, Captain.CurrentArea.Id);
            // At sea the notifier counts the wilderness's storylet, which plays from its list.
            Assert.Contains("StoryletsAvailableText: 1 storylet available\n", Host.Execute("wait 1"));
            // The notifier is an instantiated prefab, so it is clicked by its clone name.
            Host.Execute("click Notifier(Clone)");
            Host.Execute("click A Shanty in the Dark");
            Host.Execute("wait 40");
            Host.Execute("click Join in");
            Assert.Contains("Title: A rousing chorus\n", Host.Execute("wait 40"));
        }

        [Theory]
        [InlineData(0, "A fine bargain", 18, 20)]
        [InlineData(99, "Sent packing", 7, 5)]
        public void AChallengeSucceedsOrFailsWithItsResult(int roll, string result, int qualityId, int gain)
        {
            NewGame();
            DockAtPortAsh();
            var before = Level(qualityId);
            var storylets = _container.Resolve<IStoryletController>();
            // Opens the list of storylets open at the port, which has to include Haggling at the
            // Docks.
            storylets.AvailableStorylets();
            Assert.Contains("Haggling at the Docks", Host.Execute("wait 40"));
            // Opens event 100 directly to reach its branches.
            storylets.GoToIn(100);
            Assert.Contains("Talk the price down", Host.Execute("wait 40"));

            // DefaultRandom is static and used by every branch, so it is set only around the click
            // and reset in finally, even when an assertion throws, so that later tests don't roll
            // a constant.
            Branch.DefaultRandom = new FixedRandom(roll);
            try
            {
                Host.Execute("click Talk the price down");
                // The roll's animation runs a second before the result shows.
                Assert.Contains("Title: " + result + "\n", Host.Execute("wait 120"));
            }
            finally
            {
                Branch.DefaultRandom = new System.Random();
            }
            // The level was read before the challenge, so the gain is measured from whatever the
            // captain already held.
            Assert.Equal(before + gain, Level(qualityId));
        }

        [Fact]
        public void ABranchNoLongerOpenWhenChosenWarnsAndFollowsNothing()
        {
            NewGame();
            DockAtPortAsh();
            var letter = _container.Resolve<IQualityRepository>().Get(60);
            // Letter quality 60 at level 1 makes the seal branch show.
            Captain.AcquireQualityAtExplicitLevel(letter, 1);
            var storylets = _container.Resolve<IStoryletController>();
            storylets.GoToIn(100);
            Assert.Contains("Show the harbourmaster's seal", Host.Execute("wait 40"));

            // The seal is gone by the time its branch is clicked.
            Captain.AcquireQualityAtExplicitLevel(letter, 0);
            // Finds the branch's presenter by the name it shows and invokes its button directly.
            UnityEngine.Object.FindObjectsOfType<BranchPresenter>().Single(b => b.Name.text == "Show the harbourmaster's seal").Button.onClick.Invoke();
            var screen = Host.Execute("wait 40");
            // The branch is refused with a warning and stays listed, following no event.
            Assert.Contains("You were not able to follow the branch", screen);
            Assert.Contains("Show the harbourmaster's seal", screen);
        }

        [Fact]
        public void TheGameEndEffectOpensTheDeathScreen()
        {
            NewGame();
            DockAtPortAsh();
            // Holding quality 17 opens the Sail beyond the edge branch of event 104.
            Captain.AcquireQualityAtExplicitLevel(_container.Resolve<IQualityRepository>().Get(17), 1);
            _container.Resolve<IStoryletController>().GoToIn(104);
            Host.Execute("wait 40");
            Host.Execute("click Sail beyond the edge");
            Assert.Contains("Beyond the Edge", Host.Execute("wait 40"));

            Host.Execute("click End game...");
            var screen = Host.Execute("wait 300");
            Assert.True(_container.Resolve<IGameState>().InDeathScreen);
            Assert.Contains("The High Wilderness claims another", screen);
        }
    }
}
