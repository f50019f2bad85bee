/*
 * Supplies the level progression as an array of LevelProperties.
 */
namespace Galdelio.Assets.Code.Galdelio.Game.Config
{
    public interface ILevelProgression
    {

        LevelProperties[] LevelProgression { get; }
    }
}
