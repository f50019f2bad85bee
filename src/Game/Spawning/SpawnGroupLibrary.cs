/*
 * Asset holding the inspector-set array of spawn groups. GetSpawnGroups returns them as
 * ISpawnGroup after pointing each requirement's AssociatedQuality at the Quality object the
 * injected repository returns for the same Id. Because _initialised is cleared at the start of the
 * method, this relinking runs on every call.
 */
using System.Collections.Generic;
using Priderel.Core.DataInterfaces;
using Priderel.Core.QAssoc.BaseClasses;
using Galdelio.Assets.Code.Galdelio.Game.Data;
using UnityEngine;
using Zenject;

namespace Galdelio.Assets.Code.Galdelio.Game.Spawning
{
    [CreateAssetMenu
         (fileName = "SpawnGroupLibrary", 
         menuName = "Galdelio Objects/Spawning/SpawnGroup Library",
         order = 1)]
    public class SpawnGroupLibrary : ScriptableObject, ISpawnGroupLibrary
    {
        /// <summary>
        /// Filled by Zenject injection, which must happen before GetSpawnGroups runs, since that
        /// method calls Get on it.
        /// </summary>
        [Inject]
        private readonly IQualityRepository _qualityRepository;
        private IEnumerable<ISpawnGroup> _spawnGroups;
        public SpawnGroup[] SpawnGroups;
        private bool _initialised;

        public IEnumerable<ISpawnGroup> GetSpawnGroups()
        {
            _initialised = false;
            if (!_initialised)
            {
                _initialised = true;
                _spawnGroups = SpawnGroups;
                
                foreach (ISpawnGroup editableSpawnGroup in _spawnGroups)
                {
                    foreach (BaseQRequirement editableQualityRequirement in editableSpawnGroup.QualitiesRequired)
                    {
                        // Each requirement must already have an AssociatedQuality, because its Id
                        // is read to fetch the repository's instance.
                        editableQualityRequirement.AssociatedQuality = _qualityRepository.Get(editableQualityRequirement.AssociatedQuality.Id);
                    }
                }
            }
            return _spawnGroups;
        }
    }
}
