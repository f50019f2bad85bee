/*
 * Ranks generation rarity from Common through Rare to Unique, valued 0 to 2.
 */
namespace Galdelio.Assets.Code.Galdelio.Game.Procedural_Generation.Enums
{
    public enum ProcRarity
    {
        Common,
        Rare,
        Unique
    }
}
