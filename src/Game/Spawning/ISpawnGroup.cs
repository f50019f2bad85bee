/*
 * Describes one spawn group: its agents, a minimum and maximum SpawnDifficulty, region and tag
 * restrictions, a name, a weighting, and Dominant and Transient flags. It also extends
 * IRequiresQualities.
 */
using System.Collections.Generic;
using Priderel.Core.Interfaces;
using Galdelio.Assets.Code.Galdelio.Game.Procedural_Generation.Classes;

namespace Galdelio.Assets.Code.Galdelio.Game.Spawning
{
	public interface ISpawnGroup : IRequiresQualities
	{
		IEnumerable<Agent> Agents { get; }

		SpawnDifficulty MinimumDifficulty { get; }

		SpawnDifficulty MaximumDifficulty { get; }

		RegionData[] RestrictToRegions { get; }

		IEnumerable<string> RestrictToTags { get; }

		string Name { get; }

		int Weighting { get; }

		bool Dominant { get; }

		bool Transient { get; }
	}
}
