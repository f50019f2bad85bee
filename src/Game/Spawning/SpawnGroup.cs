/*
 * Inspector-edited asset describing agents that spawn together as one group. It holds region, tag,
 * difficulty and quality filters, plus a weight and flags that steer selection. Explicit interface
 * members expose the same fields to three kinds of consumer. ISpawnGroup serves the spawning code,
 * IWeighted serves weighted random picks, and IRequiresQualities serves checks against a
 * character. Through that last interface the requirements are read-only.
 */
using System.Collections.Generic;
using System.Linq;
using Galdelio.Assets.Code.Galdelio.Game.Data;
using Galdelio.Assets.Code.Galdelio.Game.Procedural_Generation.Classes;
using Galdelio.Assets.Code.Galdelio.Utilities.Randomisation;
using Priderel.Core;
using Priderel.Core.Interfaces;
using Priderel.Core.QAssoc.BaseClasses;
using Priderel.Core.QAssocExtensions;
using UnityEngine;

namespace Galdelio.Assets.Code.Galdelio.Game.Spawning
{
    [CreateAssetMenu(fileName = "SpawnGroup", menuName = "Galdelio Objects/Spawning/SpawnGroup", order = 2)]
    public class SpawnGroup : ScriptableObject, IWeighted<SpawnGroup>, ISpawnGroup, IRequiresQualities
    {
        public string Name;
        public Agent[] Agents ;
        /// <summary>
        /// In the spawn filter a zero value on either bound means that side is unbounded; both
        /// bounds are inclusive.
        /// </summary>
        public SpawnDifficulty MinimumDifficulty ;
        public SpawnDifficulty MaximumDifficulty ;
        /// <summary>
        /// Null or empty means every region is allowed; tags behave the same way.
        /// </summary>
        public RegionData[] RestrictToRegions ;
        public string[] RestrictToTags;
        public List<EditableQualityRequirement> QualitiesRequired = new List<EditableQualityRequirement>();
        /// <summary>
        /// Relative weight in the random pick; a group with 20 is twice as likely as one with the
        /// default 10.
        /// </summary>
        public int Weighting = 10;
        /// <summary>
        /// When any group still eligible is dominant, every non-dominant group is dropped from the
        /// pick.
        /// </summary>
        public bool Dominant;
        /// <summary>
        /// A transient group gives its scene a periodic check that despawns the scene once the
        /// character no longer meets the requirements.
        /// </summary>
        public bool Transient;

        int IWeighted<SpawnGroup>.Weight => Weighting;

        SpawnGroup IWeighted<SpawnGroup>.Item => this;

        /// <summary>
        /// Each read converts the editable entries afresh through AsQRequirement.
        /// </summary>
        IEnumerable<BaseQRequirement> IRequiresQualities.QualitiesRequired => QualitiesRequired.Select(x => x.AsQRequirement());
        
        /// <summary>
        /// Requirements change only as asset data, so both mutators throw NotSupportedException.
        /// </summary>
        void IRequiresQualities.AddQualityRequired(Quality q, int? minLevel, int? maxLevel)
        {
            throw new System.NotSupportedException();
        }

        void IRequiresQualities.RemoveQualityRequired(Quality q)
        {
            throw new System.NotSupportedException();
        }

        bool IRequiresQualities.OpenFor(IPossessesQualities c)
        {
            return ((IRequiresQualities)this).QualitiesRequired.OpenFor(c);
        }

        IEnumerable<Agent> ISpawnGroup.Agents => Agents;

        SpawnDifficulty ISpawnGroup.MinimumDifficulty => MinimumDifficulty;

        SpawnDifficulty ISpawnGroup.MaximumDifficulty => MaximumDifficulty;

        RegionData[] ISpawnGroup.RestrictToRegions => RestrictToRegions;

        IEnumerable<string> ISpawnGroup.RestrictToTags => RestrictToTags;

        string ISpawnGroup.Name => Name;
        int ISpawnGroup.Weighting => Weighting;
        bool ISpawnGroup.Dominant => Dominant;
        bool ISpawnGroup.Transient => Transient;
    }
}
