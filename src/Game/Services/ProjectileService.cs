using System.Collections.Generic;
using System.Linq;
using Galdelio.Assets.Code.Galdelio.Game.Weapons;
using UnityEngine;

namespace Galdelio.Assets.Code.Galdelio.Game.Services
{
    /// <summary>
    /// Picks a homing target ahead of a projectile and works out the rotation needed to steer
    /// towards it.
    /// </summary>
    public class ProjectileService : IProjectileService
    {
        /// <summary>
        /// This field is never read.
        /// </summary>
        private bool Once;
        public ProjectileTarget ReturnValidTarget(string targetLayerName, float weaponRange, float arc, Transform projectile)
        {
            // An arc of zero or less disables homing, so no target is returned.
            if (arc <= 0)
            {
                return null;
            }

            var layer = LayerMask.NameToLayer(targetLayerName);
            // Turns the layer index into a one-bit mask; an unknown layer name gives -1 and so not
            // a valid single-layer mask.
            layer = 1 << layer;
            var colliders = Physics2D.OverlapCircleAll(projectile.position, weaponRange, layer);
            var rotationValues = new Dictionary<float, ProjectileTarget>();

            if (colliders.Length > 0)
            {
                foreach (var collider in colliders)
                {
                    var dirToTarget = (collider.transform.position - projectile.position).normalized;
                    // Only colliders in front of the projectile are considered, meaning within 90
                    // degrees of its up direction.
                    if ( Vector3.Dot(dirToTarget, projectile.up) > 0)
                    {
                        Debug.Log("Target is in front of this game object.");
                        var angleToTarget = GetTargetsAngleFromProjectile(collider.transform, projectile);
                        var targetArcRotationPosition = (GetMaximumArcPosition(Vector3.Distance(projectile.position, collider.transform.position), arc,
                            projectile, collider.transform));

                        var desiredRotation = GetDesiredRotation(targetArcRotationPosition, projectile);
                        // The angle is the key, so of two targets at exactly the same angle (or
                        // two colliders of one target) the later one is kept.
                        rotationValues[angleToTarget] = new ProjectileTarget(desiredRotation, collider.transform);
                    }
                }

                if (rotationValues.Count >0)
                {
                    //Get best (min) angle from projectile and target's position.
                    var bestAngle = rotationValues.Keys.Min();
                    return rotationValues[bestAngle];
                }
            }

            return null;
        }

        //This is called to allow the projectile's rotation to be updated as it approaches its target.
        public float GetUpdatedRotation(float arc, Transform projectile, Transform target)
        {
            var targetArcRotationPosition = (GetMaximumArcPosition(Vector3.Distance(projectile.position, target.position), arc,
                projectile, target));

            return GetDesiredRotation(targetArcRotationPosition, projectile);
        }

        //Calculates the desired rotation of the projectile as its targeting a target's position.
        private float GetDesiredRotation(Vector3 targetPosition, Transform projectile)
        {
            var offset = targetPosition - projectile.position;
            var desiredRotation = Mathf.Atan2(offset.y, offset.x) * Mathf.Rad2Deg;
            // Atan2 measures from the x axis, while the projectile faces along its up axis, so 90
            // degrees is removed; negatives are wrapped into 0 to 360, for example -30 becomes
            // 330.
            desiredRotation -= 90;

            if (desiredRotation < 0)
            {
                desiredRotation = 360 + desiredRotation;
            }

            return desiredRotation;
        }

        //Gets the angle of target distance from the projectile. Used when two targets are within targeting range of the projectile to determine which is closer.
        //i.e the most up / closer to the forward vector of the projectile.
        private float GetTargetsAngleFromProjectile(Transform target, Transform projectile)
        {
            var targetDir = target.position - projectile.position;
            var angle = Vector3.Angle(targetDir, projectile.up);
            return angle;
        }

        //This calculates the position the projectile will target. 
        // Returns a position that is the maximumArc % of the distance between the projectile and their target up from the projectile's current forward direction.
        // If the arc was 50 it would return the middle of that distance.
        public Vector3 GetMaximumArcPosition(float targetDistance, float maximumArc, Transform projectile, Transform target)
        {
            // arcStart is the point straight ahead at the target's distance; moving maximumArc
            // percent of the way from it towards the target gives the aim point, so 0 aims
            // straight ahead and 100 aims directly at the target.
            var arcStart = projectile.transform.position + projectile.transform.up * targetDistance;
            var offset = (target.position - arcStart) * (maximumArc / 100);
            // The z component is dropped, so the aim point always lies on z = 0.
            var maxArcPosition = new Vector3(arcStart.x + offset.x, arcStart.y + offset.y);
            return maxArcPosition;
        }
    }
}
