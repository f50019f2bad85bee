/*
 * Three armament categories: Ranged (0), Melee (1) and Ramming (2).
 */
namespace Galdelio.Assets.Code.Galdelio.Game.Weapons
{
	public enum ArmamentCategory
	{
		Ranged,
		Melee,
		Ramming
	}
}
