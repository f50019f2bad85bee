/*
 * Saves and returns one item of type T; Get takes no key.
 */
namespace Galdelio.Assets.Code.Galdelio.Game.Data
{
    public interface IStorage<T>
    {
        void Save(T item);
        T Get();
    }
}
