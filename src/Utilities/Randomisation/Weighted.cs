namespace Galdelio.Assets.Code.Galdelio.Utilities.Randomisation
{
    /// <summary>
    /// An item paired with its weight for GetByRandomWeighted.
    /// </summary>
    public class Weighted<T> : IWeighted<T>
    {
        public Weighted(int weight, T item)
        {
            Weight = weight;
            Item = item;
        }

        public int Weight { get; private set; }
        public T Item { get; private set; }
    }
}
