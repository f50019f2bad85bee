/*
 * Names the snapshots that ISFXService.ChangeSnapshot can switch between; Default is 0.
 */
namespace Galdelio.Assets.Code.Galdelio.Audio.Enums
{
    public enum SnapshotType
    {
        Default,
        DipEnvironment,
    }
}
