/*
 * A serializable bound on one quality's level, given by quality Id. Test looks up the quality and
 * checks an object's qualities through a BaseQRequirement.
 */
using Priderel.Core.DataInterfaces;
using Priderel.Core.Interfaces;
using Priderel.Core.QAssoc.BaseClasses;
using System;

namespace Galdelio.Assets.Code.Galdelio.Game.Helpers
{
    [Serializable]
    public class QualityRequirement
    {
        public int Id;
        /// <summary>
        /// -1 means no bound on that side, and Test passes it on as a null limit.
        /// </summary>
        public int Min = -1;
        public int Max = -1;

        public QualityRequirement()
        {
        }

        public bool Test(IQualityRepository qualityRepository, IPossessesQualities possessesQualities)
        {
            var req = new BaseQRequirement()
            {
                MaxLevel = Max == -1 ? (int?)null : Max,
                MinLevel = Min == -1 ? (int?)null : Min,
                AssociatedQuality = qualityRepository.Get(Id)
            };
            return req.SatifiesRequirements(possessesQualities);
        }
    }
}
