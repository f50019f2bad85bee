/*
 * Names three ring positions, Core, Inner and Outer, valued 0 to 2.
 */
namespace Galdelio.Assets.Code.Galdelio.Game.Procedural_Generation.Enums
{
    public enum RingPosition
    {
        Core,
        Inner,
        Outer,
    }
}
