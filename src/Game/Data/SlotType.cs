/*
 * Names three equipment slots numbered from 1, so the default value 0 names no slot.
 */
namespace Galdelio.Assets.Code.Galdelio.Game.Data
{
    public enum SlotType
    {
        Primary = 1,
        Secondary = 2,
        Tertiary = 3
    }
}
