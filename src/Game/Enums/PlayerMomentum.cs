/*
 * Ranks momentum from None to Fast, valued 0 to 3, so numeric comparisons follow that order.
 */
namespace Galdelio.Assets.Code.Galdelio.Game.Enums
{
    public enum PlayerMomentum
    {
        None,
        Slow,
        Medium,
        Fast
    }
}
