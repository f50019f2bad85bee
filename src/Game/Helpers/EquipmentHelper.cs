/*
 * Extension methods on Slot that report whether a slot holds a weapon and whether it accepts
 * equipment of a given category.
 */
using Galdelio.Assets.Code.Galdelio.Game.Data;

namespace Galdelio.Assets.Code.Galdelio.Game.Helpers
{
    public static class EquipmentHelper
    {
        public static bool IsForWeapon(this Slot slot)
        {
            if (slot.Category == global::Priderel.Interfaces.Enums.Category.SmallWeapon)
                return true;
            if (slot.Category == global::Priderel.Interfaces.Enums.Category.LargeWeapon)
                return true;
            return false;
        }

        /// <summary>
        /// A slot accepts only its own category, except that a LargeWeapon slot also accepts
        /// SmallWeapon. The reverse returns false, so a SmallWeapon slot refuses LargeWeapon.
        /// </summary>
        public static bool CanEquip(this Slot slot, global::Priderel.Interfaces.Enums.Category equipmentCat)
        {
            if (slot.Category == equipmentCat)
                return true;
            if (slot.Category == global::Priderel.Interfaces.Enums.Category.LargeWeapon && equipmentCat == global::Priderel.Interfaces.Enums.Category.SmallWeapon)
                return true;
            return false;
        }
    }
}
