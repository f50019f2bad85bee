/*
 * Editor-created asset holding an array of projectile prefabs.
 */
using UnityEngine;

namespace Galdelio.Assets.Code.Galdelio.Game.Weapons
{
    [CreateAssetMenu(fileName = "ProjectileLibrary", menuName = "Galdelio Objects/Weapons/New Projectile Library", order = 1)]
    public class ProjectileLibrary : ScriptableObject
    {
        public MonoBehaviour[] Projectiles;
    }
}
