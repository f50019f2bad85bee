/*
 * Pairs a target transform with an angle, which Projectile's InitFire takes as its homing target
 * and starting arc angle.
 */
using UnityEngine;

namespace Galdelio.Assets.Code.Galdelio.Game.Weapons
{
    public class ProjectileTarget
    {
        public float Angle;
        public Transform Trans;
        
        public ProjectileTarget(float angle, Transform transform)
        {
            Angle = angle;
            Trans = transform;
        }
    }
}
