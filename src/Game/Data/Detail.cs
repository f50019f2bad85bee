/*
 * Names three levels, Dull, Perceptive and Astute, valued 0 to 2 in order.
 */
namespace Galdelio.Assets.Code.Galdelio.Game.Data
{
    public enum Detail
    {
        Dull,
        Perceptive,
        Astute
    }
}
