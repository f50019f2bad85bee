/*
 * Stores a quality requirement with optional level bounds as plain ints, using -1 for no bound,
 * and converts it back to a BaseQRequirement with nullable bounds.
 */
using System;
using Priderel.Core;
using Priderel.Core.QAssoc.BaseClasses;

namespace Galdelio.Assets.Code.Galdelio.Game.Data
{
    [Serializable]
    public class EditableQualityRequirement
    {
        public int QualityId;
        public int MinLevel;
        public int MaxLevel;

        public EditableQualityRequirement(int qualityId, int? minLevel, int? maxLevel)
        {
            QualityId = qualityId;
            MinLevel = Denormalise(minLevel);
            MaxLevel = Denormalise(maxLevel);
        }

        public BaseQRequirement AsQRequirement()
        {
            return new BaseQRequirement { AssociatedQuality = new Quality {Id=QualityId}, MinLevel = Normalise(MinLevel), MaxLevel = Normalise(MaxLevel)};
        }

        /// <summary>
        /// Null becomes -1 and any value becomes its absolute value, so -5 is stored as 5 and -1
        /// stays reserved for no bound.
        /// </summary>
        public static int Denormalise(int? theInt)
        {
            if (theInt == null)
            {
                return -1;
            }
            return Math.Abs(theInt.Value);
        }

        /// <summary>
        /// Inverse of Denormalise: -1 turns back into null, and other values pass through as
        /// absolute values.
        /// </summary>
        public static int? Normalise(int theInt)
        {
            if (theInt == -1)
            {
                return null;
            }
            return Math.Abs(theInt);
        }
    }
}
