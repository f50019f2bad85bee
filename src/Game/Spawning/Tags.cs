/*
 * Three object tags: Player, Agent and Node, with values 0, 1 and 2.
 */
namespace Galdelio.Assets.Code.Galdelio.Game.Spawning
{
	public enum Tags
	{
		Player,
		Agent,
		Node,
	}
}
