/*
 * ScriptableObject asset listing Equipment components. On the first read of its
 * IEquipmentLibrary.Equipment view it resolves each item's quality through the injected repository
 * and caches the items. Later reads and GetByQualityId are served from that cache.
 */
using System.Collections.Generic;
using System.Linq;
using Priderel.Core.DataInterfaces;
using UnityEngine;
using Zenject;

namespace Galdelio.Assets.Code.Galdelio.Game.Data
{
    [CreateAssetMenu(fileName = "EquipmentLibrary", menuName = "Galdelio Objects/Equipment/Equipment Library", order = 1)]
    public class EquipmentLibrary : ScriptableObject, IEquipmentLibrary
    {
        /// <summary>
        /// Filled by Zenject field injection; it must be set before the Equipment view is first
        /// read.
        /// </summary>
        [Inject]
        private readonly IQualityRepository _qualityRepository;

        private bool _initialised;
        private List<IEquipment> _equipment;
        public Equipment[] Equipment;

        public void Awake()
        {
            // The cache list is created here, so Awake must have run before the Equipment view is
            // first read.
            _equipment = new List<IEquipment>();
        }

        IEnumerable<IEquipment> IEquipmentLibrary.Equipment
        {
            get
            {
                if (!_initialised)
                {
                    foreach (var equipment in Equipment)
                    {
                        var quality = _qualityRepository.Get(equipment.QualityId);
                        equipment.AssociatedQuality = quality;
                        var item = equipment as IEquipment;
                        foreach (var qrequirement in item.QualitiesRequired)
                        {
                            qrequirement.AssociatedQuality = _qualityRepository.Get(qrequirement.AssociatedQuality.Id);
                        }
                        _equipment.Add(item);
                    }
                    // Later reads return the cached list without querying the repository again,
                    // even if the Equipment array changes.
                    _initialised = true;
                }
                return _equipment;
            }
        } 

        public IEquipment GetByQualityId(int qualityId)
        {
            // Linear search that returns null when nothing matches; the first call also triggers
            // the one-time initialisation.
            return ((IEquipmentLibrary) this).Equipment.FirstOrDefault(x => x.AssociatedQuality.Id == qualityId);
        }

    }
}
