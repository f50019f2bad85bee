using System.Linq;
using Newtonsoft.Json;
using Priderel.Core.QAssoc.BaseClasses;

namespace Priderel.Core.QAssoc
{
    /// <summary>
    /// A character's possession; an equippable one may be equipped into its slot quality.
    /// </summary>
    public class CharacterQPossession : BaseQPossession
    {
        [JsonIgnore]
        public Character Owner { get; set; }

        [JsonIgnore]
        public override int EffectiveLevel
        {
            get { return Owner == null ? Level : Owner.GetEffectiveQualityLevel(AssociatedQuality); }
        }

        /// <summary>
        /// For a slot quality: the owner's possession equipped into it. Throws if several are.
        /// </summary>
        [JsonIgnore]
        public CharacterQPossession EquippedPossession
        {
            get
            {
                if (Owner == null || AssociatedQuality == null)
                {
                    return null;
                }
                return Owner.QualitiesPossessedList.SingleOrDefault(x => x.IsEquipped && x.AssociatedQuality != null
                    && AssociatedQuality.Equals(x.AssociatedQuality.AssignToSlot));
            }
        }
    }
}
