/*
 * Difficulty levels from None to Nine; each name matches its underlying value, so None is 0 and
 * Nine is 9.
 */
namespace Galdelio.Assets.Code.Galdelio.Game.Spawning
{
	public enum SpawnDifficulty
	{
		None,
		One,
		Two,
		Three,
		Four,
		Five,
		Six,
		Seven,
		Eight,
		Nine
	}
}
