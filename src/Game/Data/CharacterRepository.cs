/*
 * Saves a character as JSON files in one folder per lineage and rebuilds it on load. SaveOrUpdate
 * uses Dehydrate to cut the character's references down to bare Ids. It then writes the major or
 * minor autosave file, refreshes the folder's snippet summary, and resolves those Ids again
 * through the injected repositories with Hydrate; LoadCharacter reads the file and runs the same
 * Hydrate path. Snippets let save lists be built without deserializing full characters, and
 * EnsurePresenceOfSnippets rebuilds missing ones. GetNewLineageFolder creates the folder name that
 * SaveOrUpdate and LoadCharacter later take as lineageFolder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Priderel.Core;
using Priderel.Core.DataInterfaces;
using Priderel.Core.Interfaces;
using Priderel.Core.Provider;
using Galdelio.Assets.Code.Galdelio.Game.Config;
using Galdelio.Assets.Code.Galdelio.Game.Procedural_Generation.Classes;
using Galdelio.Assets.Code.Galdelio.Game.Procedural_Generation.Interfaces;
using Galdelio.Assets.Code.Galdelio.Game.Services;
using Galdelio.Assets.Code.Galdelio.Utilities;
using Galdelio.Assets.Code.Galdelio.Utilities.Logging;
using Galdelio.Assets.Code.Galdelio.Utilities.Serialization;
using Galdelio.Game.Data;

namespace Galdelio.Assets.Code.Galdelio.Game.Data
{
    public class CharacterRepository : ICharacterRepository
    {
        private readonly IWorldProvider _worldProvider;
        private readonly IWorldDataRepository _worldDataRepository;
        private readonly IEventRepository _eventRepository;
        private readonly IQualityRepository _qualityRepository;
        private readonly IEquipmentLibrary _equipmentLibrary;
        private readonly ILogger _logger;
        private readonly ISettingRepository _settingRepository;
        private readonly IAreaRepository _areaRepository;
        private readonly IDomicileRepository _domicileRepository;
        private readonly IConfiguration _configuration;
        private readonly IFileHelper _fileHelper;
        private readonly IJsonSerializer _jsonSerializer;
        private readonly IGameState _gameState;
        /// <summary>
        /// Relative root passed to the file helper; each lineage is a subfolder beneath it holding
        /// the autosave files and a snippet.
        /// </summary>
        private const string STORAGE_ROOT = "characterrepository";
        private const string SNIPPET_NAME = "saveSnippet";
        /// <summary>
        /// The two autosave names choose which file SaveOrUpdate and LoadCharacter use;
        /// EnsurePresenceOfSnippets also matches them as substrings to recognise save files.
        /// </summary>
        private const string MAJOR_SAVE_NAME = "autosave_m";
        private const string MINOR_SAVE_NAME = "autosave_s";
        /// <summary>
        /// Lineage folder names are this format applied to an integer index, e.g. index 4 gives
        /// "Lineage-4".
        /// </summary>
        private const string SaveFolderNameFormat = "Lineage-{0}";

        public CharacterRepository(IFileHelper fileHelper, IJsonSerializer jsonSerializer, IWorldProvider worldProvider, IWorldDataRepository worldDataRepository,
            IEventRepository eventRepository, IQualityRepository qualityRepository, IEquipmentLibrary equipmentLibrary, ILogger logger, ISettingRepository settingRepository,
            IAreaRepository areaRepository, IDomicileRepository domicileRepository,IConfiguration configuration, IGameState gameState)
        {
            _worldProvider = worldProvider;
            _worldDataRepository = worldDataRepository;
            _eventRepository = eventRepository;
            _qualityRepository = qualityRepository;
            _equipmentLibrary = equipmentLibrary;
            _logger = logger;
            _settingRepository = settingRepository;
            _areaRepository = areaRepository;
            _domicileRepository = domicileRepository;
            _configuration = configuration;
            _fileHelper = fileHelper;
            _jsonSerializer = jsonSerializer;
            _gameState = gameState;
        }

        public GaldelioCharacter SaveOrUpdate(GaldelioCharacter character, bool majorSave, string lineageFolder)
        {
            // Kept before Dehydrate swaps AtEvent for an Id-only Event, so the caller's live event
            // instance can be put back after Hydrate in place of the copy fetched from the event
            // repository.
            var existingEvent = character.AtEvent;

            var path = STORAGE_ROOT + "/" + lineageFolder;
            var fileName = (majorSave ? MAJOR_SAVE_NAME : MINOR_SAVE_NAME) + _jsonSerializer.FileExtension;
            var fullFilePath = path + "/" + fileName;
           
            // Dehydrate mutates the passed character in place, so from here the caller's object
            // holds Id-only references until Hydrate below resolves them again.
            _jsonSerializer.SerializeToStream(fullFilePath, Dehydrate(character));
            // Stamps the lineage folder's write time, which GetMostRecentSaveName relies on when
            // it asks for the most recently modified folder.
            _fileHelper.SetLastWriteTimeOnDirectory(path, Clock.Instance.Now());
            // Runs on the dehydrated character; SnippetSaveOrUpdate only reads Name, the current
            // area's Id and GeneratedWorld, none of which Dehydrate removes.
            SnippetSaveOrUpdate(character, path);
            
            // Hydrate works on the same instance, so the returned character is the one passed in,
            // with its references resolved again.
            var characterHydrated = Hydrate(character);
            if (existingEvent != null)
            {
                characterHydrated.AtEvent = existingEvent;
            }
            return characterHydrated;
        }

        /// <summary>
        /// Backfills snippets for lineage folders that have a save file but no snippet, then
        /// returns the full newest-first list from ReturnAllSnippets.
        /// </summary>
        public List<SaveFileSnippet> EnsurePresenceOfSnippets()
        {
            var folders = _fileHelper.GetFoldersInFolder(STORAGE_ROOT);
            int snippetDifference = 0;
            foreach (var folder in folders)
            {
                if (!_fileHelper.FileOrDirectoryExists(SnippetFilename(folder)))
                {
                    // Only the newest file in the folder is checked; if it is not an autosave, the
                    // folder is skipped and stays without a snippet.
                    var fileInfo = _fileHelper.GetMostRecentlyModifiedFileInPath(folder);
                    if (fileInfo.FullName.Contains(MAJOR_SAVE_NAME) || fileInfo.FullName.Contains(MINOR_SAVE_NAME))
                    {
                        snippetDifference++;
                        // The character is deserialized without Hydrate, which is enough because
                        // only Ids and the generated world are read; the new snippet's SavedOn is
                        // the current time, not the time of the save.
                        SnippetSaveOrUpdate(_jsonSerializer.DeserializeFromStream<GaldelioCharacter>(fileInfo.FullName), fileInfo.DirectoryName);
                    }
                }
            }
            if (snippetDifference > 0)
            {
                _logger.Log(snippetDifference + " Snippets Created.");
            }
            return ReturnAllSnippets();
        }

        /// <summary>
        /// Returns the snippet of each lineage folder that has one, sorted by SavedOn newest first;
        /// folders without a snippet are left out, and an empty root yields an empty list.
        /// </summary>
        public List<SaveFileSnippet> ReturnAllSnippets()
        {
            var rootDirectory = _fileHelper.GetFullPath(STORAGE_ROOT);
            // Creating the root first means Directory.GetDirectories does not throw on a first run
            // with no saves.
            _fileHelper.EnsureDirectoryExists(STORAGE_ROOT);
            var directories = Directory.GetDirectories(rootDirectory);

            var saveSnippets = new List<SaveFileSnippet>();
            foreach (var d in directories)
            {
                // Strips the root prefix to get the folder name reported as LineageFolderName,
                // which the snippet file itself does not store.
                var folderName = d.Replace(rootDirectory, string.Empty);
                var snippetPath = rootDirectory + folderName + "/" + SNIPPET_NAME + _jsonSerializer.FileExtension;
                if (_fileHelper.FileOrDirectoryExists( snippetPath))
                {
                    var snippet = _jsonSerializer.DeserializeFromStream<SaveFileSnippet>(rootDirectory + folderName + "/" + SNIPPET_NAME + _jsonSerializer.FileExtension);
                    snippet.LineageFolderName = folderName;
                    saveSnippets.Add(snippet);
                }
            }
            if (saveSnippets.Count > 0)
            {
                saveSnippets = saveSnippets.OrderByDescending(x => x.SavedOn).ToList();
            }
            return saveSnippets;
        }

        /// <summary>
        /// Counts every subfolder of the root, whether or not it holds a save or snippet; ensuring
        /// the root exists makes the count 0 on a fresh install.
        /// </summary>
        public int SaveFolderCount()
        {
            var rootDirectory = _fileHelper.GetFullPath(STORAGE_ROOT);
            _fileHelper.EnsureDirectoryExists(STORAGE_ROOT);
            var directories = Directory.GetDirectories(rootDirectory);

            int saveCount = 0;
            foreach (var item in directories)
            {
                saveCount++;
            }
            return saveCount;
        }

        /// <summary>
        /// Writes a lineage's summary; lineageFolder here is the directory the snippet file goes
        /// into, given as a path rather than only the folder name.
        /// </summary>
        public void SnippetSaveOrUpdate(GaldelioCharacter item, string lineageFolder)
        {
            var areaEntity = string.Empty;
            // In the configured high-wilderness area the shown location is the generated world's
            // LocationName; any other area is looked up and its Name used.
            if (item.CurrentArea.Id == _configuration.HighWildernessAreaId) 
            {
                areaEntity = item.GeneratedWorld.LocationName;
            }
            else
            {
                var area = _areaRepository.Get(item.CurrentArea.Id);
                areaEntity = area.Name;
            }
            // SavedOn takes local time at the moment of writing, and ReturnAllSnippets orders
            // snippets by it.
            var snippet = new SaveFileSnippet
            {
                Name = item.Name,
                Location = areaEntity,
                Region = _worldDataRepository.GetRegionById(item.GeneratedWorld.CurrentRegionId),
                GameVersion = _configuration.GameVersion,
                SavedOn = DateTime.Now
            };
            _jsonSerializer.SerializeToStream(SnippetFilename(lineageFolder), snippet);

        }

        /// <summary>
        /// Returns what the file helper reports as the most recently modified folder under the
        /// root; SaveOrUpdate updates that timestamp on each save.
        /// </summary>
        public string GetMostRecentSaveName()
        {
            return _fileHelper.GetMostRecentlyModifiedFolderByRoot(STORAGE_ROOT);
        }

        /// <summary>
        /// Replaces each referenced entity with a fresh instance carrying only its Id, so the save
        /// holds references rather than copies of shared definitions; it mutates and returns the
        /// same character. Each reference changed here has a matching step in Hydrate, so adding a
        /// new reference needs both.
        /// </summary>
        protected GaldelioCharacter Dehydrate(GaldelioCharacter character)
        {
            // World is dropped entirely; Hydrate takes it from the world provider instead.
            character.World = null;
            if (character.AtEvent != null)
            {
                character.AtEvent = new Event(character.AtEvent.Id);
            }
            foreach (var qP in character.User.QualitiesPossessedList)
            {
                qP.AssociatedQuality = new Quality(qP.AssociatedQuality.Id);
            }
            foreach (var qP in character.QualitiesPossessedList)
            {
                qP.AssociatedQuality = new Quality(qP.AssociatedQuality.Id);

                if (qP.EquippedPossession != null)
                {
                    qP.EquippedPossession.AssociatedQuality = new Quality(qP.EquippedPossession.AssociatedQuality.Id);
                }
            }
            if (character.Setting != null)
            {
                character.Setting = new Setting { Id = character.Setting.Id };
            }
            if (character.CurrentArea != null)
            {
                character.CurrentArea = new Area { Id = character.CurrentArea.Id };
            }
            if (character.CurrentDomicile != null)
            {
                character.CurrentDomicile = new Domicile { Id = character.CurrentDomicile.Id };
            }
            foreach (var storyletCard in character.StoryletCards)
            {
                storyletCard.RootEvent = new Event(storyletCard.RootEvent.Id);
            }
            foreach (var outfit in character.Outfits)
            {
                foreach (var outfitItem in outfit.Items)
                {
                    if (outfitItem.Quality != null)
                    {
                        outfitItem.Quality = new Quality(outfitItem.Quality.Id);
                    }
                }
            }
            if (character.MantelpieceItem != null)
            {
                character.MantelpieceItem = new Quality(character.MantelpieceItem.Id);
            }

            if (character.ScrapbookStatus != null)
            {
                character.ScrapbookStatus = new Quality(character.ScrapbookStatus.Id);
            }

            // Equipped items are not stored as objects: the slot keeps the item's quality Id, and
            // Hydrate fetches the item again from the equipment library, treating 0 as an empty
            // slot.
            foreach (var slot in character.Slots)
            {
                if(slot.EquippedItem != null)
                {
                    slot.EquipmentQualityId = slot.EquippedItem.AssociatedQuality.Id;
                    slot.EquippedItem = null;
                }
            }
            return character;
        }

        /// <summary>
        /// Resolves the Ids left by Dehydrate or read from a save file back into repository
        /// objects, in place, and returns the same instance; a null character yields null.
        /// </summary>
        protected GaldelioCharacter Hydrate(GaldelioCharacter character)
        {
            if (character == null)
            {
                return null;
            }
            character.World = _worldProvider.CurrentWorld();
            if (character.AtEvent != null)
            {
                character.AtEvent = _eventRepository.Get(character.AtEvent.Id);
            }
            if (character.User != null)
            {
                foreach (var qP in character.User.QualitiesPossessedList)
                {
                    qP.AssociatedQuality = _qualityRepository.Get(qP.AssociatedQuality.Id);
                }
            }
            foreach (var qP in character.QualitiesPossessedList)
            {
                // If the repository has no quality for the Id, the Id-only placeholder stays
                // rather than being replaced with null.
                var q = _qualityRepository.Get(qP.AssociatedQuality.Id);
                if (qP.AssociatedQuality == null)
                {
                    _logger.LogWarning("missing Quality: " + qP.AssociatedQuality.Id);

                }
                else if (q != null)
                {
                    qP.AssociatedQuality = q;
                }

                if (qP.EquippedPossession != null)
                {
                    // An InvalidOperationException from this lookup is logged as a warning, and
                    // the loop continues with the remaining possessions.
                    try
                    {
                        if (qP.EquippedPossession.AssociatedQuality == null)
                        {
                            _logger.LogWarning("qPos does not have an Associated Quality.");

                        }
                        else
                        {
                            qP.EquippedPossession.AssociatedQuality = _qualityRepository.Get(qP.EquippedPossession.AssociatedQuality.Id);
                        }
                    }
                    catch (InvalidOperationException ex)
                    {
                        _logger.LogWarning("Possession equipped to > 1 slots. Exception: " + ex.Message);
                    }
                }
            }
            // A character with no setting is given the configured high-wilderness setting.
            if (character.Setting != null)
            {
                character.Setting = _settingRepository.Get(character.Setting.Id);
            }
            else
            {
                character.Setting = _settingRepository.Get(_configuration.HighWildernessSettingId);
            }
            // If the area lookup returns null the Id-only Area stays; a character with no area is
            // placed in the configured high-wilderness area when the repository has it.
            if (character.CurrentArea != null)
            {
                var area = _areaRepository.Get(character.CurrentArea.Id);
                if (area != null)
                {
                    character.CurrentArea = area;
                }

            }
            else
            {
                var area = _areaRepository.Get(_configuration.HighWildernessAreaId);
                if (area != null)
                {
                    character.CurrentArea = area;
                }

            }
            if (character.CurrentDomicile != null)
            {
                character.CurrentDomicile = _domicileRepository.Get(character.CurrentDomicile.Id);
            }
            foreach (var storyletCard in character.StoryletCards)
            {
                storyletCard.RootEvent = _eventRepository.Get(storyletCard.RootEvent.Id);
            }
            foreach (var outfit in character.Outfits)
            {
                foreach (var outfitItem in outfit.Items)
                {
                    if (outfitItem.Quality != null)
                    {
                        outfitItem.Quality = _qualityRepository.Get(outfitItem.Quality.Id);
                    }
                }
            }
            if (character.MantelpieceItem != null)
            {
                character.MantelpieceItem = _qualityRepository.Get(character.MantelpieceItem.Id);
            }
            if (character.ScrapbookStatus != null)
            {
                character.ScrapbookStatus = _qualityRepository.Get(character.ScrapbookStatus.Id);
            }
            foreach (var slot in character.Slots)
            {
                // 0 marks an empty slot, matching Dehydrate, which sets EquipmentQualityId only
                // for slots that held an item.
                if(slot.EquipmentQualityId != 0)
                {
                    slot.EquippedItem = _equipmentLibrary.GetByQualityId(slot.EquipmentQualityId);
                }
            }
            // Runs last and expects GeneratedWorld to be present.
            HydrateGeneratedWorld(character);
            return character;
        }

        /// <summary>
        /// Restores the generated world's runtime links: each region's Experience is fetched again
        /// from the world data repository, and each segment and scene gets its parent
        /// back-reference.
        /// </summary>
        private void HydrateGeneratedWorld(GaldelioCharacter character)
        {
            foreach (var region in character.GeneratedWorld.Regions)
            {
                region.Experience = _worldDataRepository.ReturnExperienceForRegion(region);

                foreach (var segment in region.Segments)
                {
                    segment.Value.ParentRegion = region;

                    // On the title screen scenes come from GetAllValidScenes over the discovery,
                    // spectacle and decoration libraries; otherwise from GetAllScenes, and only
                    // scenes returned by the chosen call get ParentSegment set.
                    if (_gameState.TitleScreen)
                    {
                        var discoveryScenes = _worldDataRepository.ReturnDiscoveryLibraryForSegment(segment.Value);
                        var spectacleScenes = _worldDataRepository.ReturnSpectacleLibraryForSegment(segment.Value);
                        var decorationScenes = _worldDataRepository.ReturnDecorationLibraryForSegment(segment.Value);

                        foreach (var scene in segment.Value.GetAllValidScenes(discoveryScenes, spectacleScenes, decorationScenes)) 
                        {
                            scene.ParentSegment = segment.Value;
                        }
                    }
                    else
                    {
                        foreach (var scene in segment.Value.GetAllScenes())
                        {
                            scene.ParentSegment = segment.Value;

                        }
                    }
                }
            }
        }

        /// <summary>
        /// Removes the lineage's files and directory, with the path built from STORAGE_ROOT and the
        /// character's LineageFolderName.
        /// </summary>
        public void Delete(GaldelioCharacter character)
        {
            var selectedLineageDirectory = STORAGE_ROOT + character.LineageFolderName;
            _fileHelper.DeleteFilesAndDirectory(selectedLineageDirectory);
        }

        /// <summary>
        /// Starts at the folder count plus one and steps up to the first free index, then creates
        /// that folder; e.g. with Lineage-1 and Lineage-3 the count is 2, index 3 is taken, so
        /// Lineage-4 is created. Returns only the folder name, the form SaveOrUpdate and
        /// LoadCharacter expect.
        /// </summary>
        public string GetNewLineageFolder()
        {
            int newIndex = _fileHelper.GetFoldersInFolder(STORAGE_ROOT).Count() + 1;
            while (_fileHelper.FileOrDirectoryExists(STORAGE_ROOT + "/" + String.Format(SaveFolderNameFormat, newIndex)))
            {
                newIndex = newIndex + 1;
            }

            _fileHelper.EnsureDirectoryExists(STORAGE_ROOT + "/" + string.Format(SaveFolderNameFormat, newIndex));
            return string.Format(SaveFolderNameFormat, newIndex);
        }

        /// <summary>
        /// Returns null when the chosen autosave file does not exist; otherwise the hydrated
        /// character, whose AtEvent comes from the event repository.
        /// </summary>
        public GaldelioCharacter LoadCharacter(bool majorSave, string lineageFolder)
        {
            var fileNameNoExtension = majorSave ? MAJOR_SAVE_NAME : MINOR_SAVE_NAME;
            var fullPath = STORAGE_ROOT + "/" + lineageFolder + "/" + fileNameNoExtension + _jsonSerializer.FileExtension;

            if (_fileHelper.FileOrDirectoryExists(fullPath))
            {
                return Hydrate(_jsonSerializer.DeserializeFromStream<GaldelioCharacter>(fullPath));
            }
            return null;
        }

        /// <summary>
        /// Snippet path inside a lineage directory; callers pass either a STORAGE_ROOT-relative
        /// path or a directory path from the file helper.
        /// </summary>
        private string SnippetFilename(string lineageDirectory)
        {
            return lineageDirectory + "/" + SNIPPET_NAME + _jsonSerializer.FileExtension;
        }
    }
}
