/*
 * Something gated by quality requirements, each with an optional minimum and maximum level, tested
 * against a holder through OpenFor.
 */
using System.Collections.Generic;
using Priderel.Core.QAssoc.BaseClasses;

namespace Priderel.Core.Interfaces
{
    public interface IRequiresQualities
    {
        IEnumerable<BaseQRequirement> QualitiesRequired { get; }
        void AddQualityRequired(Quality q, int? minLevel, int? maxLevel);
        void RemoveQualityRequired(Quality q);
        bool OpenFor(IPossessesQualities c);
    }
}
