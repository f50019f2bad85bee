/*
 * Round-trips game data through the storage code, using a Configuration created in memory rather
 * than loaded from assets. The constructor writes private Configuration fields by reflection so
 * that the storage and data directories sit under a unique temporary folder, and Dispose deletes
 * that folder. xUnit creates a new instance per test, so each test gets its own folder. One test
 * saves a character with qualities and a generated world, then loads it back. The other writes
 * JSON for every content kind, converts it to binary and reads it into repositories, checking that
 * id references resolve to shared objects.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Galdelio.Assets.Code.Galdelio.Game.Data;
using Galdelio.Assets.Code.Galdelio.Game.Data.ScriptableObjects;
using Galdelio.Assets.Code.Galdelio.Game.Procedural_Generation;
using Galdelio.Assets.Code.Galdelio.Game.Procedural_Generation.Classes;
using Galdelio.Assets.Code.Galdelio.Game.Procedural_Generation.Enums;
using Galdelio.Assets.Code.Galdelio.Game.Repositories;
using Galdelio.Assets.Code.Galdelio.Game.Services;
using Galdelio.Assets.Code.Galdelio.Utilities;
using Galdelio.Assets.Code.Galdelio.Utilities.Logging;
using Galdelio.Assets.Code.Galdelio.Utilities.Serialization;
using Galdelio.Assets.Code.Priderel.Data;
using Galdelio.Game.Data;
using Priderel.Core;
using Priderel.Data.Repositories;
using UnityEngine;
using Xunit;

namespace Galdelio.Tests
{
    /// <summary>
    /// Saves through CharacterRepository and content through the JSON and binary services, in a
    /// temporary folder set as the configured storage root and data directory.
    /// </summary>
    public class GameServicesContentTests : IDisposable
    {
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "galdelio-gs-" + Guid.NewGuid().ToString("N"));
        private readonly Configuration _config = ScriptableObject.CreateInstance<Configuration>();
        /// <summary>
        /// A single region with known id and base experience; the save test adds it to the world
        /// and checks both after loading.
        /// </summary>
        private readonly RegionData _region = ScriptableObject.CreateInstance<RegionData>();

        public GameServicesContentTests()
        {
            _region.Id = "r1";
            _region.Name = "Test Reach";
            _region.Radius = 1000;
            _region.BaseExperience = 40;
            Set("_rootStorageDirectory", Path.Combine(_dir, "storage"));
            Set("_dataDirectory", Path.Combine(_dir, "data"));
            Set("_baseGameRegions", new[] { _region });
            Set("_highWildernessAreaId", 99);
        }

        public void Dispose()
        {
            // Checked first because a test may never create the folder, and Directory.Delete
            // throws on a missing path.
            if (Directory.Exists(_dir))
            {
                Directory.Delete(_dir, true);
            }
        }

        /// <summary>
        /// The name must match a private instance field of Configuration exactly: GetField returns
        /// null for any other name, and SetValue on null then throws.
        /// </summary>
        private void Set(string field, object value)
        {
            typeof(Configuration).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(_config, value);
        }

        [Fact]
        public void CharacterRepository_SaveAndLoad_KeepsQualitiesAndWorld()
        {
            var qualities = new QualityRepository();
            var areas = new AreaRepository();
            var hull = new Quality(1) { Name = "Hull" };
            var iron = new Quality(2) { Name = "Iron" };
            // The qualities and area the save refers to are loaded first, so the loaded character
            // can be resolved against these same objects.
            qualities.Load(new[] { hull, iron });
            areas.Load(new[] { new Area { Id = 10, Name = "Dock" } });
            var fileHelper = new FileHelper(_config);
            var repository = new CharacterRepository(fileHelper, new JsonSerializer(fileHelper), new WorldProvider(), new WorldDataRepository(_config),
                new EventRepository(), qualities, ScriptableObject.CreateInstance<EquipmentLibrary>(), new ConsoleLogger(), new SettingRepository(),
                areas, new DomicileRepository(), _config, new GameState());

            var character = new GaldelioCharacter { Name = "Ada", User = new User("u"), CurrentArea = areas.Get(10) };
            character.AcquireQualityAtExplicitLevel(hull, 7);
            character.AcquireQualityAtExplicitLevel(iron, 3);
            character.GeneratedWorld = new GeneratedWorld();
            // AddRegion builds the region from the region data and config. The scene goes into its
            // centre segment with a back-reference to that segment, so the test can check that the
            // link survives loading.
            var centre = character.GeneratedWorld.AddRegion(_region, _config).Segments[SegmentPosition.Center];
            centre.Essentials.Add(new GaldelioScene { Id = "s1", Name = "Port", Position = new Vector2(3, 4), ParentSegment = centre, Landmarks = new List<Landmark>() });
            character.GeneratedWorld.CurrentRegionId = "r1";

            // In an empty storage root the first lineage folder is Lineage-1. After saving into
            // it, it must be the most recent save and yield the only snippet.
            var folder = repository.GetNewLineageFolder();
            repository.SaveOrUpdate(character, false, folder);
            var loaded = repository.LoadCharacter(false, folder);

            Assert.Equal("Lineage-1", folder);
            Assert.Equal(folder, repository.GetMostRecentSaveName());
            Assert.Equal("Ada", repository.ReturnAllSnippets().Single().Name);
            Assert.Equal(7, loaded.GetQualityLevel(hull));
            Assert.Equal(3, loaded.GetQualityLevel(iron));
            // Assert.Same checks that the loaded quality is the repository's own instance,
            // resolved by id, and not a separate object.
            Assert.Same(iron, loaded.QualitiesPossessedList.Single(x => x.AssociatedQuality.Id == 2).AssociatedQuality);
            var region = loaded.GeneratedWorld.Regions.Single();
            var scene = region.Segments[SegmentPosition.Center].Essentials.Single();
            Assert.Equal(new Vector2(3, 4), scene.Position);
            // Parent links hold after loading: the scene points at the loaded centre segment, and
            // that segment points at the loaded region.
            Assert.Same(region.Segments[SegmentPosition.Center], scene.ParentSegment);
            Assert.Same(region, scene.ParentSegment.ParentRegion);
            // Experience 40 matches the region data's BaseExperience, and the loaded region is
            // expected to hold nine segments, the centre included.
            Assert.Equal(40, region.Experience);
            Assert.Equal(9, region.Segments.Count);
        }

        [Fact]
        public void ContentJson_ToBinary_ToRepositories_KeepsEachKind()
        {
            var data = Path.Combine(_dir, "data");
            Directory.CreateDirectory(data);
            // References between kinds are given only by Id, for example Iron's enhancement points
            // at quality 2 and the setting's exchange at 30.
            var json = new Dictionary<string, string>
            {
                ["qualities"] = "[{'Id':1,'Name':'Iron','Category':'Goods','Cap':9,'Enhancements':[{'AssociatedQuality':{'Id':2},'Level':1}],'LevelDescriptions':[{'DescriptionStartsAt':1,'Description':'Some'}]},{'Id':2,'Name':'Hull'}]",
                ["events"] = "[{'Id':100,'Name':'Root','IsRootEvent':true,'Urgency':'Must','QualitiesRequired':[{'AssociatedQuality':{'Id':1},'MinLevel':1}],'ChildBranches':[{'Id':200,'Name':'Go','Challenges':[{'AssociatedQuality':{'Id':1},'Difficulty':4}],'DefaultEvent':{'Id':101,'Name':'Result','QualityEffects':[{'AssociatedQuality':{'Id':2},'Level':-1}]}}]}]",
                ["areas"] = "[{'Id':10,'Name':'Dock','ImageName':'dock'}]",
                ["settings"] = "[{'Id':20,'Name':'Port','Exchange':{'Id':30}}]",
                ["exchanges"] = "[{'Id':30,'Name':'Market','Shops':[{'Id':31,'Name':'Stall','Availabilities':[{'Id':32,'Quality':{'Id':1},'PurchaseQuality':{'Id':2},'Cost':5,'SellPrice':2}]}]}]",
                ["personae"] = "[{'Id':40,'Name':'Captain','QualityEffects':[{'AssociatedQuality':{'Id':2},'Level':3}]}]",
                ["domiciles"] = "[{'Id':50,'Name':'Cabin','Image':'cabin'}]",
                ["prospects"] = "[{'Id':60,'Name':'Prospect'}]",
                ["bargains"] = "[{'Id':70,'Name':'Bargain'}]"
            };
            foreach (var file in json)
            {
                // The JSON is written with single quotes and turned into double quotes here; each
                // key becomes a file name such as qualities.json.
                File.WriteAllText(Path.Combine(data, file.Key + ".json"), file.Value.Replace('\'', '"'));
            }
            var binary = new BinarySerializationService(_config);
            var converter = new JsonToBinaryConverter(new JsonSerializationService(_config), binary, _config);
            // Conversion must succeed and leave a .bytes file beside each .json file.
            Assert.True(converter.ConvertAll().IsSuccess);
            Assert.All(json.Keys, x => Assert.True(File.Exists(Path.Combine(data, x + ".bytes"))));

            var qualities = new QualityRepository();
            var events = new EventRepository();
            var settings = new SettingRepository();
            var exchanges = new ExchangeRepository();
            var personae = new PersonaRepository();
            var areas = new AreaRepository();
            var domiciles = new DomicileRepository();
            var fileHelper = new FileHelper(_config);
            // Only Initialise is called, reading the binary files just converted, with no extract
            // or download step.
            new RepositoryManager(binary, new JsonSerializer(fileHelper), converter, _config, new ConsoleLogger(), qualities, events, areas,
                settings, personae, exchanges, domiciles, new ProspectRepository(), new BargainRepository()).Initialise();

            var iron = qualities.Get(1);
            Assert.Equal(9, iron.Cap);
            Assert.Equal("Some", iron.LevelDescriptions.Single().Description);
            // Id-only references resolve to the repositories' own objects, as the setting's
            // exchange does below.
            Assert.Same(qualities.Get(2), iron.Enhancements.Single().AssociatedQuality);
            var root = events.Get(100);
            Assert.Equal("Must", root.Urgency.ToString());
            Assert.Equal(1, root.QualitiesRequired.Single().MinLevel);
            var branch = root.ChildBranches.Single();
            Assert.Equal(4, branch.Challenges.Single().Difficulty);
            Assert.Equal(-1, events.Get(101).QualityEffects.Single().Level);
            Assert.Equal("dock", areas.Get(10).ImageName);
            Assert.Same(exchanges.Get(30), settings.Get(20).Exchange);
            Assert.Equal(5, exchanges.Get(30).Shops.Single().Availabilities.Single().Cost);
            Assert.Equal(3, personae.Get(40).QualityEffects.Single().Level);
            Assert.Equal("cabin", domiciles.Get(50).Image);
            // Prospects and bargains are read straight from the binary service because their
            // repositories were created inline and not kept.
            Assert.Equal("Prospect", binary.DeserializeProspects("prospects").Single().Name);
            Assert.Equal("Bargain", binary.DeserializeBargains("bargains").Single().Name);
        }
    }
}
