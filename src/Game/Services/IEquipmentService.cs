/*
 * Manages equipment slots for a character. It lists slots and unslotted equipment, rechecks
 * eligibility when a quality changes, and equips or unequips, each reporting a Result. It receives
 * the character service through Initialise.
 */
using System.Collections.Generic;
using Priderel.Core;
using Priderel.Core.Result;
using Galdelio.Assets.Code.Galdelio.Game.Data;
using Galdelio.Game.Data;

namespace Galdelio.Assets.Code.Galdelio.Game.Services
{
    public interface IEquipmentService
    {
        IEnumerable<IEquipment> GetUnslottedEquipment(GaldelioCharacter character);
        void CheckEquipmentEligibility(GaldelioCharacter character, Quality changedQuality);
        Result TryEquip(Slot slot, IEquipment equipment);
        Result TryUnequip(Slot slot);
        void Initialise(ICharacterService characterService);
        IEnumerable<Slot> GetSlots();
    }
}
