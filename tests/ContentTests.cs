/*
 * Checks the shipped game content and asset files by loading them through the same repository
 * pipeline the game uses, then querying the filled repositories and Unity resources. Each test
 * runs inside InDataFolder, which points GALDELIO_DATA_PATH at a fresh temporary folder for the
 * run and removes it afterwards. LoadContent fills the six repository fields, so it must run
 * before a test reads them. xUnit builds a new class instance per test, so those repositories
 * start empty each time. The Engine collection keeps these tests from running in parallel with
 * other tests in that collection.
 */
using System;
using System.IO;
using System.Linq;
using Galdelio.Assets.Code.Galdelio.AI;
using Galdelio.Assets.Code.Galdelio.Audio.ScriptableObjects;
using Galdelio.Assets.Code.Galdelio.Game.Config;
using Galdelio.Assets.Code.Galdelio.Game.Data;
using Galdelio.Assets.Code.Galdelio.Game.Data.ScriptableObjects;
using Galdelio.Assets.Code.Galdelio.Game.Level_Mechanics;
using Galdelio.Assets.Code.Galdelio.Game.Procedural_Generation.Classes;
using Galdelio.Assets.Code.Galdelio.Game.Spawning;
using Galdelio.Assets.Code.Galdelio.Game.Weapons;
using Galdelio.Assets.Code.Galdelio.UI.Providers;
using Galdelio.Assets.Code.Galdelio.Utilities;
using Galdelio.Assets.Code.Galdelio.Utilities.Logging;
using Galdelio.Assets.Code.Galdelio.Utilities.Serialization;
using Galdelio.Assets.Code.Priderel.Core.Provider;
using Galdelio.Assets.Code.Priderel.Data;
using Galdelio.Game.Data;
using Priderel.Core;
using Priderel.Core.Provider;
using Priderel.Data.Repositories;
using Priderel.Interfaces.Enums;
using UnityEngine;
using Xunit;

namespace Galdelio.Tests
{
    /// <summary>The shipped content and assets, loaded the way the game loads them.</summary>
    [Collection("Engine")]
    public class ContentTests
    {
        /// <summary>
        /// Kept as fields so the tests can query the same repository objects that LoadContent hands
        /// to the RepositoryManager; the three repositories no test reads are created inline
        /// instead.
        /// </summary>
        private readonly QualityRepository _qualities = new QualityRepository();
        private readonly EventRepository _events = new EventRepository();
        private readonly AreaRepository _areas = new AreaRepository();
        private readonly SettingRepository _settings = new SettingRepository();
        private readonly PersonaRepository _personae = new PersonaRepository();
        private readonly ExchangeRepository _exchanges = new ExchangeRepository();

        /// <summary>
        /// Loads the configuration asset and runs the manager's steps in the order they depend on:
        /// Extract, then DownloadAndConvertToBinary, then Initialise. It then asserts that the
        /// manager reports Ready and that events.bytes exists in the configured data directory,
        /// which shows the conversion step wrote its binary output there.
        /// </summary>
        private IConfiguration LoadContent()
        {
            var config = Resources.Load<Configuration>("Configuration/Galdelio Configuration");
            var binary = new BinarySerializationService(config);
            var manager = new RepositoryManager(binary, new JsonSerializer(new FileHelper(config)),
                new JsonToBinaryConverter(new JsonSerializationService(config), binary, config), config, new ConsoleLogger(),
                _qualities, _events, _areas, _settings, _personae, _exchanges, new DomicileRepository(),
                new ProspectRepository(), new BargainRepository());
            // As TitleScreen.LoadRepos: the JSON is fetched, converted to binary and the binary read.
            manager.Extract();
            manager.DownloadAndConvertToBinary();
            manager.Initialise();
            Assert.True(manager.Ready);
            Assert.True(File.Exists(Path.Combine(config.DataDirectory, "events.bytes")));
            return config;
        }

        /// <summary>
        /// Runs the test with GALDELIO_DATA_PATH set to a new, uniquely named temporary folder. The
        /// finally block restores the previous value, or null if it was unset, and deletes the
        /// folder recursively even when the test fails, so the loaded content is expected to create
        /// it.
        /// </summary>
        private static void InDataFolder(Action test)
        {
            var before = Environment.GetEnvironmentVariable("GALDELIO_DATA_PATH");
            // The Guid's "N" format has no hyphens, so the folder name is galdelio-content-
            // followed by 32 hex digits.
            var folder = Path.Combine(Path.GetTempPath(), "galdelio-content-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("GALDELIO_DATA_PATH", folder);
            try
            {
                test();
            }
            finally
            {
                Environment.SetEnvironmentVariable("GALDELIO_DATA_PATH", before);
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void NewCaptainFindsEveryWellKnownQualityAndThePortsShopsAndStorylets() => InDataFolder(() =>
        {
            var config = LoadContent();
            IWellKnownQualityProvider known = new GaldelioWellKnownQualityProvider(_qualities);
            // Every parameterless IWellKnownQualityProvider method that returns a Quality is
            // invoked on the provider. Each one that returns null names a well-known quality
            // missing from the content, and the names are collected so that one failure lists all
            // of them.
            var missing = typeof(IWellKnownQualityProvider).GetMethods()
                .Where(m => m.ReturnType == typeof(Quality) && m.GetParameters().Length == 0 && m.Invoke(known, null) == null)
                .Select(m => m.Name).ToList();
            Assert.Empty(missing);
            Assert.NotEmpty(known.Officers());

            // A fresh character takes its starting qualities from the first persona and is placed
            // in the configured high-wilderness setting and area. The next asserts check that it
            // starts with an equipped locomotive and with positive hull and quarters.
            var captain = new GaldelioCharacter();
            _personae.GetAll().First().BestowQualityEffects(captain);
            captain.Setting = _settings.Get(config.HighWildernessSettingId);
            captain.CurrentArea = _areas.Get(config.HighWildernessAreaId);
            Assert.NotNull(captain.Setting);
            Assert.NotNull(captain.CurrentArea);
            Assert.NotNull(captain.QualitiesPossessedDictionary()[known.CurrentLocomotive()].EquippedPossession);
            Assert.True(captain.GetEffectiveQualityLevel(known.MaxHull()) > 0);
            Assert.True(captain.GetEffectiveQualityLevel(known.Quarters()) > 0);

            // The starting Must event waits for the new captain.
            Assert.Contains(_events.GetMustRootEventsForCharacter(captain), e => e.Id == 200);

            // Port Ash: a shop and a shipyard, and storylets whose outcomes are linked in.
            var port = _settings.Get(2);
            // At least one shop must sell something for the locomotive slot, and at least one must
            // sell only items for other slots, each priced in sovereigns.
            var shops = _exchanges.Get(port.Exchange.Id).Shops;
            Assert.Contains(shops, s => s.Availabilities.Any(a => a.Quality.AssignToSlot == known.CurrentLocomotive()));
            Assert.Contains(shops, s => s.Availabilities.All(a => a.Quality.AssignToSlot != known.CurrentLocomotive() && a.PurchaseQuality == known.Sovereigns()));
            // Assert.Single with a predicate needs exactly one match: one storylet with a
            // challenged branch, and one whose branch's default event links on to another event
            // that has branches of its own.
            var storylets = _events.GetAlwaysRootEventsForCharacter(captain, port, _areas.Get(2));
            var haggle = Assert.Single(storylets, e => e.ChildBranches.Any(b => b.Challenges.Any()));
            // The haggle's first branch needs a fail event, and the first effect of its default
            // event must change sovereigns.
            Assert.NotNull(haggle.ChildBranches[0].FailEvent);
            Assert.Equal(known.Sovereigns(), haggle.ChildBranches[0].DefaultEvent.QualityEffects[0].AssociatedQuality);
            var letter = Assert.Single(storylets, e => e.ChildBranches.Any(b => b.DefaultEvent.LinkToEvent != null));
            Assert.NotEmpty(letter.ChildBranches[0].DefaultEvent.LinkToEvent.ChildBranches);
            // Some event anywhere in the content must carry the game-end exotic effect.
            Assert.Contains(_events.GetAll(), e => e.ExoticEffects == "[GAME_END_EFFECT]");

            // The facets, each with twists, open to a new captain.
            var facets = _events.GetAvailableBranchesGivenCharacterAndRootEventId(271312, captain).ToList();
            // The facets are the branches under root event 271312 that are open to this captain.
            // Each must yield twist branches for that root and facet id, and each default event
            // must affect a quality tagged Facets.
            Assert.NotEmpty(facets);
            Assert.All(facets, f => Assert.NotEmpty(_events.GetFacetTwistBranches(271312, f.Id, captain)));
            Assert.All(facets, f => Assert.Contains(f.DefaultEvent.QualityEffects, x => x.AssociatedQuality.Tag == "Facets"));
        });

        [Fact]
        public void AssetsNameContentThatExists() => InDataFolder(() =>
        {
            // Content is loaded first so the asset libraries can be checked against the qualities
            // repository. The Version constructor throws unless GameVersion parses as a version
            // such as 1.2.3, so that line is a check with no assert.
            var config = LoadContent();
            Assert.InRange(config.HeatDissipation, 1, 1000);
            Assert.True(config.FogMaskTileWidth > 0);
            new Version(config.GameVersion);

            // Assert.Equal compares the sequences element by element, so the levels must already
            // be sorted by ascending TotalExpRequired. One level must also have the configured
            // maximum as its Stature.
            var levels = ((ILevelProgression)Resources.Load<LevelProgression>("Configuration/Galdelio Level Progression")).LevelProgression;
            Assert.Equal(levels.OrderBy(l => l.TotalExpRequired), levels);
            Assert.Contains(levels, l => l.Stature == config.MaxPlayerLevel);

            var equipment = Resources.Load<EquipmentLibrary>("Equipment/EquipmentLibrary").Equipment;
            Assert.True(equipment.Length >= 2);
            // Assert.IsType needs exactly Armament, not a subtype, for each of the first two
            // entries, and the quality each one names must be a small weapon.
            Assert.All(equipment.Take(2), e => Assert.Equal(Category.SmallWeapon, _qualities.Get(Assert.IsType<Armament>(e).QualityId).Category));
            Assert.All(Resources.Load<ScoutLibrary>("Scouts/ScoutLibrary").Scouts, s => Assert.NotNull(_qualities.Get(s.QualityId)));
            Assert.NotNull(Resources.Load<PassionLibrary>("AI/PassionLibrary").WanderPassion);
            Assert.NotEmpty(Resources.Load<TacticLibrary>("AI/TacticLibrary").Tactics);
            Assert.NotEmpty(Resources.Load<WrathLibrary>("AI/WrathLibrary").Provocations);
            Assert.NotEmpty(Resources.Load<HeatConsequenceLibrary>("Heat/ConsequenceLibrary").Consequences);
            // Each spawn group must have exactly one agent, and that agent must have a prefab.
            Assert.All(Resources.Load<SpawnGroupLibrary>("Procedural Generation/Spawning/SpawnGroupLibrary").SpawnGroups,
                g => Assert.NotNull(Assert.Single(g.Agents).Prefab));
            Assert.NotNull(Resources.Load<SFXList>("Installer/SFXList").Equip);
            Assert.NotNull(Resources.Load<WellKnownSpriteProvider>("Installer/WellKnownSpriteProvider").GetByName("Iron"));
            Assert.NotEmpty(Resources.Load<Rewired.InputManager>("Prefabs/InitGame/Rewired Input Manager").bindings);

            // Collects every scene of the first base region: the essential landmark scenes of the
            // core, inner and outer parts, plus each library scene of their discoveries,
            // spectacles and decorations.
            var region = config.BaseGameRegions.First();
            var scenes = new[] { region.Core, region.Inner, region.Outer }
                .SelectMany(r => r.EssentialLandmarks.Select(e => e.Scene)
                    .Concat(new[] { r.Discoveries, r.Spectacles, r.Decorations }.SelectMany(c => c.Library.ScenesInLibrary)))
                .ToList();
            // Across all these scenes the landmark types must include port, label, discovery and
            // spectacle.
            var landmarks = scenes.SelectMany(s => s.LandmarkDatas).Select(l => l.Type).ToList();
            Assert.Contains(LandmarkType.Port, landmarks);
            Assert.Contains(LandmarkType.Label, landmarks);
            Assert.Contains(LandmarkType.Discovery, landmarks);
            Assert.Contains(LandmarkType.Spectacle, landmarks);
        });
    }
}
