/*
 * Gives icons for requirements and facet effects, a tooltip for a requirement against a possessor
 * (marked as a cost or not), and replaces formatting tokens in copy.
 */
using Priderel.Core;
using Priderel.Core.Interfaces;
using Priderel.Core.QAssoc;
using Priderel.Core.QAssoc.BaseClasses;


namespace Priderel.Presentation.Interfaces
{
    public interface IDescribesRequirements
    {

        string GetRequirementIcon(BaseQRequirement qRequirement);
        string GetFacetQEffectIcon(EventQEffect qEffect);
        string GetRequirementTooltip(BaseQRequirement qRequirement, IPossessesQualities possessor, bool isCost);
        string ReplaceFormattingTokens(string copy);
    }
}
