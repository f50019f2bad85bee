/*
 * Picks a ProjectileTarget on a named layer within a weapon range and arc, and returns a float
 * rotation for a projectile toward a target within an arc.
 */
using Galdelio.Assets.Code.Galdelio.Game.Weapons;
using UnityEngine;

namespace Galdelio.Assets.Code.Galdelio.Game.Services
{
	public interface IProjectileService
	{
		ProjectileTarget ReturnValidTarget (string targetLayerName, float weaponRange, float arc, Transform projectile);

		float GetUpdatedRotation (float arc, Transform projectile, Transform target);
	}
}
