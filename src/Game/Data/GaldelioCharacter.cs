/*
 * Extends the story character with ship slots and captain state. Equipping and unequipping update
 * both a slot's item and its stored quality id, then tell the character's observer about that
 * slot. GetEffectiveQualityLevel reworks the base level so slot-type items count only while in a
 * slot and goods count per unit, and ReevaluateEnhancements also empties slots that no longer
 * qualify. TutorialState records which tutorials were seen and whether they are turned off.
 */
using System.Collections.Generic;
using System.Linq;
using Galdelio.Assets.Code.Galdelio.Game.Data;
using Galdelio.Assets.Code.Galdelio.Game.Helpers;
using Galdelio.Assets.Code.Galdelio.Game.Procedural_Generation.Classes;
using Galdelio.Assets.Code.Galdelio.Game.Services;
using Priderel.Core;
using Priderel.Core.Result;
using Priderel.Interfaces.Enums;

namespace Galdelio.Game.Data
{
    /// <summary>
    /// The game's character: the story character plus the captain's slots, world and survival state.
    /// </summary>
    public class GaldelioCharacter : Character
    {
        public GaldelioCharacter()
        {
            // Both start empty, so a freshly made character can be used by slot and tutorial code
            // without null checks.
            Slots = new List<Slot>();
            TutorialState = new TutorialState();
        }

        public string LineageFolderName { get; set; }
        public GeneratedWorld GeneratedWorld { get; set; }
        public List<Slot> Slots { get; set; }
        public float PercentageThroughSupply { get; set; }
        public float PercentageThroughFuel { get; set; }
        public int FuelConsumption { get; set; }
        public int SupplyConsumption { get; set; }
        public int Heat { get; set; }
        public bool PlayerAwaitingPlacement { get; set; }
        public TutorialState TutorialState { get; set; }

        /// <summary>
        /// Puts owned equipment into a slot that takes its category, when its requirements are met.
        /// </summary>
        public Result TryEquip(Slot slot, IEquipment equipment)
        {
            // Checks run from most general to most specific; the first failing check's message is
            // returned and the slot is left untouched.
            if (slot == null)
            {
                return Result.Failure("There is no such slot");
            }
            if (equipment == null || equipment.AssociatedQuality == null)
            {
                return Result.Failure("There is nothing to equip");
            }
            if (!HasQualityAtAll(equipment.AssociatedQuality))
            {
                return Result.Failure("You do not own that");
            }
            if (!slot.CanEquip(equipment.AssociatedQuality.Category))
            {
                return Result.Failure("That does not fit this slot");
            }
            if (!equipment.OpenFor(this))
            {
                return Result.Failure("You cannot use that yet");
            }
            slot.EquippedItem = equipment;
            // The id is kept beside the item and is zeroed on unequip, so both always change
            // together.
            slot.EquipmentQualityId = equipment.AssociatedQuality.Id;
            NotifyEquipment(slot);
            return Result.Success();
        }

        public Result TryUnequip(Slot slot)
        {
            if (slot == null || slot.EquippedItem == null)
            {
                return Result.Failure("Nothing is equipped there");
            }
            slot.EquippedItem = null;
            slot.EquipmentQualityId = 0;
            NotifyEquipment(slot);
            return Result.Success();
        }

        /// <summary>
        /// Equipment (what a ship slot takes) enhances only while slotted; goods enhance once a unit (hold space);
        /// other equipped possessions as usual.
        /// </summary>
        public override int GetEffectiveQualityLevel(Quality quality)
        {
            var level = base.GetEffectiveQualityLevel(quality);
            if (quality == null)
            {
                return level;
            }
            // Example: with base level 5 and an equipped engine giving +2 that some slot accepts,
            // the result is 5 − 2 + 2 = 5 while the engine sits in a slot and 5 − 2 + 0 = 3 when
            // it does not; 4 units of a good giving +1 add a further 4.
            var unslotted = QualitiesPossessedList.Where(x => x.IsEquipped && x.Level > 0 && x.AssociatedQuality != null
                && Slots.Any(s => s.CanEquip(x.AssociatedQuality.Category))).Select(x => x.AssociatedQuality);
            // A slotted item counts only while the character still possesses its quality at all.
            var slotted = Slots.Where(x => x.EquippedItem != null && HasQualityAtAll(x.EquippedItem.AssociatedQuality))
                .Select(x => x.EquippedItem.AssociatedQuality);
            var goods = QualitiesPossessedList.Where(x => !x.IsEquipped && x.Level > 0 && x.AssociatedQuality != null
                && x.AssociatedQuality.Category == Category.Goods).Sum(x => x.Level * Bonus(new[] { x.AssociatedQuality }, quality));
            return level - Bonus(unslotted, quality) + Bonus(slotted, quality) + goods;
        }

        private static int Bonus(IEnumerable<Quality> items, Quality quality)
        {
            // Sums every enhancement of the given items that targets this quality, matched with
            // quality.Equals; an item with two such enhancements counts both.
            return items.SelectMany(x => x.Enhancements).Where(x => quality.Equals(x.AssociatedQuality)).Sum(x => x.Level);
        }

        /// <summary>
        /// Also empties slots whose equipment is no longer owned or usable.
        /// </summary>
        public override void ReevaluateEnhancements()
        {
            base.ReevaluateEnhancements();
            // Emptying a slot changes only its fields, not the Slots list, so this lazy
            // enumeration stays valid while TryUnequip runs and notifies the observer.
            foreach (var slot in Slots.Where(x => x.EquippedItem != null
                && (!HasQualityAtAll(x.EquippedItem.AssociatedQuality) || !x.EquippedItem.OpenFor(this))))
            {
                TryUnequip(slot);
            }
        }

        private void NotifyEquipment(Slot slot)
        {
            // Only a CharacterObservable observer hears equipment changes; any other observer, or
            // none, is skipped.
            var observable = Observer as CharacterObservable;
            if (observable != null)
            {
                observable.EquipmentChange(slot);
            }
        }
    }

    public class TutorialState
    {
        public TutorialState()
        {
            TutorialsViewed = new List<int>();
        }

        public bool TutorialsDisabled { get; set; }
        public List<int> TutorialsViewed { get; set; }
    }
}
