/*
 * Names landmark kinds. None is the last member (value 4), so the default value 0 is Label.
 */
namespace Galdelio.Assets.Code.Galdelio.Game.Procedural_Generation.Classes
{
    public enum LandmarkType
    {
        Label, 
        Port, 
        Discovery, 
        Spectacle,
        None
    }
}
