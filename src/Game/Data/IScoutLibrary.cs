/*
 * Looks up a Scout by quality id.
 */
namespace Galdelio.Assets.Code.Galdelio.Game.Data
{
    public interface IScoutLibrary
    {
        Scout GetByQualityId(int qualityId);
    }
}
