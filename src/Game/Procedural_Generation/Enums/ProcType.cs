/*
 * Names what procedural generation places: ports, discoveries, spectacles and decorations.
 */
namespace Galdelio.Assets.Code.Galdelio.Game.Procedural_Generation.Enums
{
    public enum ProcType
    {
        Port,
        Discovery,
        Spectacle,
        Decoration
    }
}
