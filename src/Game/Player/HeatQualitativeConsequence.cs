/*
 * A ScriptableObject asset that pairs a name and an effect to trigger with the quality
 * requirements attached to it.
 */
using System;
using UnityEngine;
using Galdelio.Assets.Code.Galdelio.Game.Data;
using Galdelio.Assets.Code.Galdelio.Game.Helpers;

namespace Galdelio.Assets.Code.Galdelio.Game.Player
{
    [Serializable]
    [CreateAssetMenu(fileName = "Consequence", menuName = "Galdelio Objects/HeatQualitativeConsequence", order = 20)]
    public class HeatQualitativeConsequence : ScriptableObject
    {
        public string Name;
        /// <summary>
        /// Each entry bounds one quality's level. Its Test checks that level against the entry's
        /// Min and Max.
        /// </summary>
        public QualityRequirement[] QualityRequirements;
        public ManifestEffect Effect;

        public enum ManifestEffect
        {
            ThrusterOff, ThrusterOverdrive, PrimaryWeaponOff, SecondaryWeaponOff
        }
    }
}
