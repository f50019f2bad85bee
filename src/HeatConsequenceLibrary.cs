/*
 * A ScriptableObject asset holding an inspector-set array of heat consequences, exposed through
 * IHeatConsequenceLibrary as an enumerable.
 */
using System.Collections.Generic;
using UnityEngine;
using Galdelio.Assets.Code.Galdelio.Game.Data;
using Galdelio.Assets.Code.Galdelio.Game.Weapons;
using Galdelio.Assets.Code.Galdelio.Game.Player;

/// <summary>
/// Container for consequences
/// </summary>
[CreateAssetMenu(fileName = "ConsequenceLibrary", menuName = "Galdelio Objects/Heat/New HeatC Library", order = 1)]
public class HeatConsequenceLibrary : ScriptableObject, IHeatConsequenceLibrary
{
    public HeatQualitativeConsequence[] Consequences;

    /// <summary>
    /// Returns the array itself, so an unset array gives null rather than an empty sequence.
    /// </summary>
    public IEnumerable<HeatQualitativeConsequence> GetConsequences() => Consequences;
}
