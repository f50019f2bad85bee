/*
 * Supplies the full list of HeatQualitativeConsequence entries, a type from the Player namespace.
 */
using System.Collections.Generic;
using Galdelio.Assets.Code.Galdelio.Game.Player;

namespace Galdelio.Assets.Code.Galdelio.Game.Weapons
{
	public interface IHeatConsequenceLibrary
	{
		IEnumerable<HeatQualitativeConsequence> GetConsequences();
	}
}
