/*
 * Names the events that raise provocations: Periodic (0) and HitByWeapon (1).
 */
namespace Galdelio.Assets.Code.Galdelio.AI
{
    public enum ProvocationEvent
    {
        Periodic,
        HitByWeapon
    }
}
