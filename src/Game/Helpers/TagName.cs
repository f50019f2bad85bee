/*
 * Names five tags, valued 0 to 4 in declaration order.
 */
namespace Galdelio.Assets.Code.Galdelio.Game.Helpers
{
    public enum TagName
    {
        SceneRootObject,
        Player,
        Agent,
        Projectile,
        DestuctableTerrain
    }
}
