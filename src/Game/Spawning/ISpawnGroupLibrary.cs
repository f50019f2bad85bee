/*
 * Supplies the full collection of ISpawnGroup definitions to choose from.
 */
using System.Collections.Generic;

namespace Galdelio.Assets.Code.Galdelio.Game.Spawning
{
	public interface ISpawnGroupLibrary
	{
		IEnumerable<ISpawnGroup> GetSpawnGroups();
	}
}
