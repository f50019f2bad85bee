/*
 * Asset holding the list of Scout assets, searched by quality Id.
 */
using System.Collections.Generic;
using System.Linq;
using Priderel.Core.Attributes;
using UnityEngine;

namespace Galdelio.Assets.Code.Galdelio.Game.Data
{
    [CreateAssetMenu(fileName = "ScoutLibrary", menuName = "Galdelio Objects/Equipment/Scout/Scout Library", order = 12)]
    [Serializable]
    public class ScoutLibrary : ScriptableObject, IScoutLibrary
    {
        public List<Scout> Scouts;

        public Scout GetByQualityId(int qualityId)
        {
            // Returns the first scout whose QualityId matches, or null if none does.
            return Scouts.FirstOrDefault(x => x.QualityId == qualityId);
        }
    }
}
