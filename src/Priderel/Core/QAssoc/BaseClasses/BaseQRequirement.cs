using Priderel.Core.Interfaces;
using Priderel.Core.QAssoc.Interfaces;

namespace Priderel.Core.QAssoc.BaseClasses
{
    /// <summary>
    /// Inclusive bounds on a possessor's effective level of a quality; a null bound is open.
    /// </summary>
    public class BaseQRequirement : IQAssoc
    {
        public Quality AssociatedQuality { get; set; }
        public int? MinLevel { get; set; }
        public int? MaxLevel { get; set; }

        public bool SatifiesRequirements(IPossessesQualities possessor)
        {
            if (AssociatedQuality == null || possessor == null)
            {
                return false;
            }
            var level = possessor.GetEffectiveQualityLevel(AssociatedQuality);
            return (!MinLevel.HasValue || level >= MinLevel.Value) && (!MaxLevel.HasValue || level <= MaxLevel.Value);
        }
    }
}
