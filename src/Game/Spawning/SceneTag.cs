/*
 * Ten generic scene tags, Tag1 through Tag10, with underlying values 0 through 9.
 */
namespace Galdelio.Assets.Code.Galdelio.Game.Spawning
{
	public enum SceneTag
	{
		Tag1,
		Tag2,
		Tag3,
		Tag4,
		Tag5,
		Tag6,
		Tag7,
		Tag8,
		Tag9,
		Tag10
	}
}
