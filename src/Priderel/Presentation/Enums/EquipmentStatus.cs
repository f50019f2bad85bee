/*
 * Whether a possession is worn, could be worn, or cannot be worn at all.
 */
namespace Priderel.Presentation.Enums
{
    public enum EquipmentStatus
    {
        NotEquippable,
        Unequipped,
        Equipped
    }
}
