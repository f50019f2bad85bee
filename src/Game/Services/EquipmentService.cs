/*
 * Answers equipment questions for a character: which slots exist, which owned items are not yet
 * fitted, and whether a quality change should make the character re-check its enhancements. Equip
 * and unequip requests pass two guards before the character makes the change: the character
 * service must have a current character, and the shared game state must report docked. Initialise
 * must be called with the character service before TryEquip or TryUnequip, because the constructor
 * does not set it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Priderel.Core;
using Priderel.Core.Result;
using Galdelio.Assets.Code.Galdelio.Game.Data;
using Priderel.Interfaces.Enums;
using Priderel.Core.QAssoc.BaseClasses;
using Galdelio.Game.Data;

namespace Galdelio.Assets.Code.Galdelio.Game.Services
{
    public class EquipmentService : IEquipmentService
    {
        private readonly IEquipmentLibrary _equipmentLibrary;
        private readonly IGameState _gameState;
        /// <summary>
        /// Not readonly: it is set by Initialise rather than the constructor, and stays null until
        /// then.
        /// </summary>
        private ICharacterService _characterService;

        private List<Quality> _allQualitiesRequiredByEquipment;
        private bool _initialised;

        public EquipmentService(IEquipmentLibrary equipmentLibrary, IGameState gameState)
        {
            _equipmentLibrary = equipmentLibrary;
            _gameState = gameState;
        }

        /// <summary>
        /// Built on first read and cached. _initialised is never reset, so later changes to the
        /// library's equipment are not picked up. Distinct runs on the requirement entries, before
        /// they are mapped to their AssociatedQuality.
        /// </summary>
        public List<Quality> AllQualitiesRequiredByEquipment
        {
            get
            {
                if (!_initialised)
                {
                    _allQualitiesRequiredByEquipment = _equipmentLibrary.Equipment//<-List of equipment
                    .SelectMany(x => x.QualitiesRequired)
                    .Distinct()//.Distinct removes duplicates
                    .Select(y => y.AssociatedQuality)
                    .ToList();
                    _initialised = true;
                }
                return _allQualitiesRequiredByEquipment;//returns associated qualities for all Equipment from the EquipmentLibrary.
            }
        }

        public void Initialise(ICharacterService characterService)
        {
            _characterService = characterService;
        }

        /// <summary>
        /// Returns a new list on each call with six fixed slots. SmallWeapon appears twice, as
        /// Primary and Secondary, and every other category appears once.
        /// </summary>
        public IEnumerable<Slot> GetSlots()
        {
            var slots = new List<Slot>()
            {
                new Slot { Category = Category.SmallWeapon, Type = SlotType.Primary },
                new Slot { Category = Category.SmallWeapon, Type = SlotType.Secondary },
                new Slot { Category = Category.Auxiliary, Type = SlotType.Primary },
                new Slot { Category = Category.Bridge, Type = SlotType.Primary },
                new Slot { Category = Category.Plating, Type = SlotType.Primary },
                new Slot { Category = Category.Companion, Type = SlotType.Primary },
            };

            return slots;
        }

        /// <summary>
        /// Starts from every library item whose AssociatedQuality the character holds at any level.
        /// It then removes each item whose quality id matches an item in an occupied slot. For
        /// example, holding items with ids 3 and 7, with 7 fitted, leaves only 3. Matching is by
        /// Id, not by reference.
        /// </summary>
        public IEnumerable<IEquipment> GetUnslottedEquipment(GaldelioCharacter character)
        {
            var available = _equipmentLibrary.Equipment.Where(x => character.HasQualityAtAll(x.AssociatedQuality)).ToList();
            var unavailable = character.Slots.Where(x => x.EquippedItem != null);

            foreach (var slot in unavailable)
            {
                available.RemoveAll(x => x.AssociatedQuality.Id == slot.EquippedItem.AssociatedQuality.Id);
            }

            return available;
        }

        /// <summary>
        /// A null character is ignored. Re-evaluation runs only when the changed quality is one
        /// that equipment requires, and reading the property here builds the cached list on first
        /// use.
        /// </summary>
        public void CheckEquipmentEligibility(GaldelioCharacter character, Quality changedQuality)
        {
            if(character == null)
                return;

            if (AllQualitiesRequiredByEquipment.Contains(changedQuality))
            {
                character.ReevaluateEnhancements();
            }
        }

        /// <summary>
        /// The checks run in order: missing character first, then not docked. Only when both pass
        /// does the character's own TryUnequip decide the result.
        /// </summary>
        public Result TryUnequip(Slot slot)
        {
            if (_characterService.CurrentCharacter == null)
                return Result.Failure("There is no CurrentCharacter on CharacterService");
            if (!_gameState.IsDocked)
                return Result.Failure("You cannot change equipment unless you're docked");
            return _characterService.CurrentCharacter.TryUnequip(slot);
        }

        /// <summary>
        /// Uses the same two guards and failure messages as TryUnequip before handing the change to
        /// the character.
        /// </summary>
        public Result TryEquip(Slot slot, IEquipment equipment)
        {
            if (_characterService.CurrentCharacter == null)
                return Result.Failure("There is no CurrentCharacter on CharacterService");
            if (!_gameState.IsDocked)
                return Result.Failure("You cannot change equipment unless you're docked");

            return _characterService.CurrentCharacter.TryEquip(slot, equipment);
        }
    }
}
