/*
 * Pairs an item with an integer weight, as consumed by weighted random selection.
 */
namespace Galdelio.Assets.Code.Galdelio.Utilities.Randomisation
{
    public interface IWeighted<T>
    {
        int Weight { get; }
        T Item { get; }
    }
}
