/*
 * Unity component describing an equippable item: QualityId names its quality, and
 * QualitiesRequired holds editable level requirements. The engine's requirement interface sees
 * those entries converted to BaseQRequirement, and OpenFor checks a character against them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Priderel.Core;
using Priderel.Core.Interfaces;
using Priderel.Core.QAssoc.BaseClasses;
using Priderel.Core.QAssoc.Interfaces;
using Priderel.Core.QAssocExtensions;
using UnityEngine;

namespace Galdelio.Assets.Code.Galdelio.Game.Data
{
    public class Equipment : MonoBehaviour, IQAssoc, IEquipment
    {
        public int QualityId;

        public List<EditableQualityRequirement> QualitiesRequired;

        public Equipment()
        {
            QualitiesRequired = new List<EditableQualityRequirement>();
        }

        public Quality AssociatedQuality { get; set; }

        /// <summary>
        /// Select is lazy, so each enumeration builds new BaseQRequirement objects, with Id-only
        /// qualities, from the current list.
        /// </summary>
        IEnumerable<BaseQRequirement> IRequiresQualities.QualitiesRequired { get { return QualitiesRequired.Select( x =>x.AsQRequirement());
        } }

        /// <summary>
        /// Adds a requirement, or overwrites the bounds of the existing one with the same quality
        /// Id, so this method never adds a second entry for a quality.
        /// </summary>
        public void AddQualityRequired(Quality q, int? minLevel, int? maxLevel)
        {
            var qR = QualitiesRequired.FirstOrDefault(x => x.QualityId == q.Id);
            if (qR == null)
            {
                QualitiesRequired.Add(new EditableQualityRequirement(q.Id, minLevel, maxLevel));
            }
            else
            {
                qR.MinLevel = EditableQualityRequirement.Denormalise(minLevel);
                qR.MaxLevel = EditableQualityRequirement.Denormalise(maxLevel);
            }
        }

        /// <summary>
        /// Removing a quality that has no requirement does nothing.
        /// </summary>
        public void RemoveQualityRequired(Quality q)
        {

            var qR = QualitiesRequired.FirstOrDefault(x => x.QualityId == q.Id);
            if (qR != null)
            {
                QualitiesRequired.Remove(qR);
            }
        }

        public bool OpenFor(IPossessesQualities c)
        {
            return ((IRequiresQualities)this).QualitiesRequired.OpenFor(c);
        }

        public GameObject GameObject
        {
            get
            {
                // Any exception while reading gameObject is logged through Unity's Debug.Log, and
                // the property then returns null.
                try
                {
                    return this.gameObject;
                }
                catch (Exception ex)
                {
                    Debug.Log("Equipment Exception: " + ex.Message);
                    return null;
                }
                
            }
        }
    }
}
