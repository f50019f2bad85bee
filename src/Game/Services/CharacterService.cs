/*
 * Keeps the one active character and handles creating, loading and saving it, with read-only views
 * of its possessions for the presentation layer. Loaded or created characters go through
 * SetCurrentCharacter, which registers the shared observable on them so the update handler hears
 * about quality changes. The constructor passes this service to the equipment service and to the
 * update handler, so both read the same CurrentCharacter. Most view methods dereference
 * CurrentCharacter without a null check, so a character must be created or loaded first. Saves are
 * addressed by a lineage folder name, which the character carries so that later Save calls write
 * back to the same folder.
 */
using Priderel.Core;
using Priderel.Core.DataInterfaces;
using Priderel.Core.Provider;
using Priderel.Core.QAssoc;
using Priderel.Interfaces.Enums;
using Priderel.Presentation.Interfaces;
using Priderel.Presentation.PresentationData;
using Galdelio.Assets.Code.Galdelio.Game.Config;
using Galdelio.Assets.Code.Galdelio.Game.Data;
using Galdelio.Assets.Code.Galdelio.Game.Helpers;
using Galdelio.Assets.Code.Galdelio.Game.Procedural_Generation.Interfaces;
using Galdelio.Assets.Code.Galdelio.Utilities;
using Galdelio.Game.Data;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Galdelio.Assets.Code.Galdelio.Game.Services
{
    public class CharacterService : ICharacterService
    {
        private readonly ICharacterRepository _characterRepository;
        private readonly IWellKnownQualityProvider _wellKnownQualityProvider;
        private readonly ICharacterObservable _characterObservable;
        private readonly IConfiguration _configuration;
        private readonly IQualityRepository _qualityRepository;
        private readonly IAreaRepository _areaRepository;
        private readonly ISettingRepository _settingRepository;
        private readonly IPersonaRepository _personaRepository;
        private readonly IWorldGenerator _worldGenerator;
        private readonly IStoryFormatter _storyFormatter;
        private readonly IFileHelper _fileHelper;
        private readonly IEquipmentService _equipmentService;
        /// <summary>
        /// Null until a character is created or loaded; set only through SetCurrentCharacter.
        /// </summary>
        private GaldelioCharacter _currentCharacter;

        public CharacterService(ICharacterRepository characterRepository, IWellKnownQualityProvider wellKnownQualityProvider, IPersonaRepository personaRepository,
            ICharacterObservable characterObservable, ICharacterUpdateHandler characterUpdateHandler, IConfiguration configuration, 
            IQualityRepository qualityRepository, IAreaRepository areaRepository, ISettingRepository settingRepository, IWorldGenerator worldGenerator,
            IStoryFormatter storyFormatter, IFileHelper fileHelper, IEquipmentService equipmentService)
        {
            _characterObservable = characterObservable;
            _characterRepository = characterRepository;
            _wellKnownQualityProvider = wellKnownQualityProvider;
            _configuration = configuration;
            _qualityRepository = qualityRepository;
            _areaRepository = areaRepository;
            _settingRepository = settingRepository;
            _personaRepository = personaRepository;
            _worldGenerator = worldGenerator;

            // The equipment service and update handler get this service itself, so they always see
            // whichever character is current at the time they run.
            equipmentService.Initialise(this);

            // The handler is not kept in a field; its tick and event subscriptions are created
            // inside its Initialise call and live on through those subscriptions.
            characterUpdateHandler.Initialise(this, equipmentService);

            _storyFormatter = storyFormatter;
            _fileHelper = fileHelper;
            _equipmentService = equipmentService;
        }

        public GaldelioCharacter CurrentCharacter { get { return _currentCharacter; } }

        /// <summary>
        /// Passing null clears the current character without registering anything; a non-null
        /// character gets the shared observable as its observer, which is what drives the update
        /// handler's QualityLevelChange.
        /// </summary>
        public void SetCurrentCharacter(GaldelioCharacter character)
        {
            _currentCharacter = character;
            if (character != null)
            {
                _currentCharacter.RegisterObserver(_characterObservable);
            }
        }

        public void AttemptToLoadSave(SaveFileSnippet saveSnippet)
        {
            // Version parsing throws on a malformed string. For example, game "1.2.0" against save
            // "1.1.5" compares greater than zero, so the save's qualities are checked. Equal
            // versions skip the check.
            Version versionGame = new Version(_configuration.GameVersion);
            Version versionSave = new Version(saveSnippet.GameVersion);

            int comparison = versionGame.CompareTo(versionSave);

            List<CharacterQPossession> invalidQualities = new List<CharacterQPossession>();
            
            if (comparison > 0)
            {
                invalidQualities = InvalidQualitiesOnCharacter(saveSnippet);
            }
            else if (comparison < 0)
            {
                throw new InvalidEnumArgumentException("Save File is from a later version of the game");
            }

            // When any saved quality no longer exists in the repository, nothing is loaded and an
            // error is raised.
            if(invalidQualities.Count > 0)
            {
                throw new InvalidDataException("Save File holds qualities that are no longer in the game");
            }
            else
            {
                // Only the major save is loaded here, the same one the validity check read.
                LoadSave(saveSnippet.LineageFolderName, true);
            }
        }

        /// <summary>
        /// Loads the character a second time from the major save, the one AttemptToLoadSave loads,
        /// just to list possessions whose quality id no longer resolves; an empty list means every
        /// quality is still known.
        /// </summary>
        public List<CharacterQPossession> InvalidQualitiesOnCharacter(SaveFileSnippet saveSnippet)
        {
            GaldelioCharacter saveCharacter = _characterRepository.LoadCharacter(true, saveSnippet.LineageFolderName);

            return saveCharacter.QualitiesPossessedList.Where(x => _qualityRepository.Get(x.AssociatedQuality.Id) == null).ToList();
        }

        /// <summary>
        /// The majorSave flag chooses between the two save slots the repository keeps per lineage
        /// folder.
        /// </summary>
        public void LoadSave(string lineageFolderName, bool majorSave)
        {
            if (lineageFolderName == null)
            {
                throw new InvalidEnumArgumentException("lineageFolderName cannot be null");
            }

            GaldelioCharacter character = _characterRepository.LoadCharacter(majorSave, lineageFolderName);
            SetCurrentCharacter(character);
            // Stamped after loading so that Save writes back to the folder it came from.
            CurrentCharacter.LineageFolderName = lineageFolderName;
        }

        public void LoadMostRecentSave()
        {
            // If the repository has no save name and returns null, LoadSave throws.
            var saveName = _characterRepository.GetMostRecentSaveName();
            LoadSave(saveName, false);
        }

        /// <summary>
        /// A major save writes the major slot first and then the minor slot, so both hold the same
        /// state; a minor save writes only the minor slot.
        /// </summary>
        public void Save(bool majorPort)
        {
            if (_currentCharacter != null)
            {
                if (majorPort)
                {
                    _characterRepository.SaveOrUpdate(CurrentCharacter, true, CurrentCharacter.LineageFolderName);
                }

                _characterRepository.SaveOrUpdate(CurrentCharacter, false, CurrentCharacter.LineageFolderName);
            }
            else
            {
                throw new Exception("Tried to save character when it was null");
            }
        }

        public GaldelioCharacter CreateCharacter(string characterName)
        {
            GaldelioCharacter character = new GaldelioCharacter
            {
                Name = characterName,
                User = new User("New User")
            };

            // Takes the first persona the repository returns, and First throws if there are none;
            // its quality effects are applied before hull and crew are read, so those effects can
            // count toward MaxHull and Quarters.
            Persona firstPersona = _personaRepository.GetAll().First();

            firstPersona.BestowQualityEffects(character);

            character.Setting = _settingRepository.Get(_configuration.HighWildernessSettingId);
            character.CurrentArea = _areaRepository.Get(_configuration.HighWildernessAreaId);
            // Hull starts at the effective MaxHull level and Crew at the effective Quarters level,
            // so a new character starts fully repaired and fully crewed.
            character.AcquireQualityAtExplicitLevel(_wellKnownQualityProvider.Hull(), character.GetEffectiveQualityLevel(_wellKnownQualityProvider.MaxHull()));
            character.AcquireQualityAtExplicitLevel(_wellKnownQualityProvider.Crew(), character.GetEffectiveQualityLevel(_wellKnownQualityProvider.Quarters()));
            character.Actions = 20;

            character.GeneratedWorld = _worldGenerator.GenerateNewWorld();

            // Slots are copied into a list owned by the character before looking for unslotted
            // equipment, since that lookup takes the character.
            character.Slots = _equipmentService.GetSlots().ToList();
            
            List<IEquipment> unslottedEquipment = _equipmentService.GetUnslottedEquipment(character).ToList();

            // The first weapon slot of either size whose type is Primary, and below the first one
            // of type Secondary; either may be null when no such slot exists.
            Slot primSlot = character.Slots.FirstOrDefault(x => (x.Category == Category.SmallWeapon || x.Category == Category.LargeWeapon) && x.Type == SlotType.Primary);
            Slot secondSlot = character.Slots.FirstOrDefault(x => (x.Category == Category.SmallWeapon || x.Category == Category.LargeWeapon) && x.Type == SlotType.Secondary);

            // The first unslotted item goes to the primary slot and the second, if present, to the
            // secondary slot; any further items stay unslotted.
            if (unslottedEquipment.Any())
            {
                character.TryEquip(primSlot, unslottedEquipment[0]);
                if (unslottedEquipment.Count > 1)
                {
                    character.TryEquip(secondSlot, unslottedEquipment[1]);
                }
            }

            var locomotive = character.QualitiesPossessedDictionary()[_wellKnownQualityProvider.CurrentLocomotive()].EquippedPossession;
            if (locomotive != null)
            {
                // Random.Range with integer bounds excludes the upper bound, so the index always
                // falls inside StartingNames.
                locomotive.Name = LocomotiveConstants.StartingNames[UnityEngine.Random.Range(0, LocomotiveConstants.StartingNames.Length)];
            }

            SetCurrentCharacter(character);

            return character;
        }

        /// <summary>
        /// Returns a presentation of the possession equipped under the given quality, which may
        /// wrap a null possession when nothing is equipped.
        /// </summary>
        public PossessionPresentation GetEquippedQuality(Quality quality)
        {
            var slot = CurrentCharacter.QualitiesPossessedDictionary()[quality];

            return new PossessionPresentation(slot.EquippedPossession, CurrentCharacter, _storyFormatter);
        }

        public List<PossessionPresentation> GetPossessionsForSlot(Quality quality)
        {

            // Lists every possession whose quality is equippable and assigned to the given slot
            // quality, whether or not it is equipped.
            var results = CurrentCharacter.QualitiesPossessedList.Where(x => x.AssociatedQuality.IsEquippable && x.AssociatedQuality.AssignToSlot == quality)
                                               .Select(x => new PossessionPresentation(x, CurrentCharacter, _storyFormatter)).ToList();

            return results;
        }

        public PossessionPresentation GetQuality(Quality quality)
        {
            return new PossessionPresentation(CurrentCharacter.QualitiesPossessedDictionary()[quality], CurrentCharacter, _storyFormatter);
        }

        public List<PossessionPresentation> GetPossessionsForCategory(Category category)
        {
            var results = CurrentCharacter.QualitiesPossessedList.Where(x => x.AssociatedQuality.Category == category)
                                               .Select(x => new PossessionPresentation(x, CurrentCharacter, _storyFormatter)).ToList();

            return results;
        }

        public List<PossessionPresentation> GetObjectivesForQuest(int questId)
        {
            // The null check on ParentQuality keeps objectives that belong to no quest from
            // throwing.
            var results = CurrentCharacter.QualitiesPossessedList.Where(x => x.AssociatedQuality.Category == Category.Objective
                                                                        && x.AssociatedQuality.ParentQuality != null
                                                                        && x.AssociatedQuality.ParentQuality.Id == questId).Select(x => new PossessionPresentation(x, CurrentCharacter, _storyFormatter)).ToList();
            return results;
        }

        public List<PossessionPresentation> GetCharacterFacets()
        {
            var results = CurrentCharacter.QualitiesPossessedList.Where(x => x.AssociatedQuality.Tag == "Facets")
                .Select(x => new PossessionPresentation(x, CurrentCharacter, _storyFormatter)).ToList();
            return results;
        }

        /// <summary>
        /// Returns the item in the first weapon slot of the given type, or null when there is no
        /// such slot or it is empty.
        /// </summary>
        public IEquipment GetArmament(SlotType type)
        {
            var armaments = CurrentCharacter.Slots
                .Where(slot => slot.IsForWeapon() && slot.Type == type)
                .Select(slot => slot.EquippedItem);

            return armaments.FirstOrDefault();
        }

        /// <summary>
        /// CreateCharacter already bestows the first persona, sets hull and crew and generates a
        /// world; this method sets hull and crew again, now that the starting equipment is slotted,
        /// and generates the world anew before writing both the minor and the major save.
        /// </summary>
        public void CreateNewSave(string characterName)
        {
            var character = CreateCharacter(characterName);

            // A fresh folder is taken so the new character never overwrites an existing lineage.
            var uniqueName = _characterRepository.GetNewLineageFolder();

            character.LineageFolderName = uniqueName;

            character.AcquireQualityAtExplicitLevel(_wellKnownQualityProvider.Hull(), character.GetEffectiveQualityLevel(_wellKnownQualityProvider.MaxHull()));
            character.AcquireQualityAtExplicitLevel(_wellKnownQualityProvider.Crew(), character.GetEffectiveQualityLevel(_wellKnownQualityProvider.Quarters()));

            character.GeneratedWorld = _worldGenerator.GenerateNewWorld();

            // Both slots are written so that a later AttemptToLoadSave, which reads the major
            // slot, and LoadMostRecentSave, which reads the minor slot, both find the character.
            _characterRepository.SaveOrUpdate(character, false, character.LineageFolderName);
            _characterRepository.SaveOrUpdate(character, true, character.LineageFolderName);

            SaveAvatar(character.LineageFolderName);
        }

        public void SaveAvatar(string lineageFolder)
        {
            // Every new lineage starts with the bundled default avatar, encoded to PNG before it
            // is written.
            var avatar = Resources.Load<Texture2D>(AvatarHelper.DEFAULT_AVATAR);

            // This path must stay built exactly as in LoadAvatar, or saved avatars cannot be read
            // back.
            var path = AvatarHelper.STORAGE_ROOT + "/" + lineageFolder + "/" + AvatarHelper.AVATAR_NAME;
            _fileHelper.SaveBinary(avatar.EncodeToPNG(), path);
        }

        public Texture2D LoadAvatar(string lineageFolder)
        {
            var path = AvatarHelper.STORAGE_ROOT + "/" + lineageFolder + "/" + AvatarHelper.AVATAR_NAME;
            var bytes = _fileHelper.ReadBinary(path);
            // LoadImage replaces the texture's size with that of the decoded image, so the width
            // and height given here act only as the starting size.
            var tex = new Texture2D(AvatarHelper.IMAGE_WIDTH, AvatarHelper.IMAGE_HEIGHT);
            tex.LoadImage(bytes);
            return tex;
        }
    }
}
