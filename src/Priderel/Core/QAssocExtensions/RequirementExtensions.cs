using System.Collections.Generic;
using System.Linq;
using Priderel.Core.Interfaces;
using Priderel.Core.QAssoc.BaseClasses;

namespace Priderel.Core.QAssocExtensions
{
    public static class RequirementExtensions
    {
        /// <summary>
        /// True when every requirement is met; no requirements means open.
        /// </summary>
        public static bool OpenFor(this IEnumerable<BaseQRequirement> requirements, IPossessesQualities possessor)
        {
            return requirements == null || requirements.All(x => x.SatifiesRequirements(possessor));
        }
    }
}
