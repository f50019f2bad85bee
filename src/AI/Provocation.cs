/*
 * An asset describing one source of wrath: the event that triggers it, tag filters on agent and
 * target, the range, how much wrath it adds and the cap it stops at. WrathBehaviour reads these
 * fields and calls both checks before it adds wrath.
 */
using Priderel.Core.DataInterfaces;
using Priderel.Core.Interfaces;
using Galdelio.Assets.Code.Galdelio.Game.Helpers;
using UnityEngine;

namespace Galdelio.Assets.Code.Galdelio.AI
{
    [CreateAssetMenu(fileName = "NewProvocation", menuName = "Galdelio Objects/AI/Wrath/Provocation", order = 5)]
    public class Provocation : ScriptableObject
    {
        public ProvocationEvent ProvocationEvent;
        public QualityRequirement[] QualityRequirements;
        public Test[] Conditions;
        public int Severity;
        public float Distance;
        public int WrathLimit = 100;
        public bool IgnoreIfSameTags;
        public AgentTag[] OriginTags;
        public AgentTag[] TargetTags;
        
        /// <summary>
        /// True only when every requirement passes, and an empty array passes; every requirement is
        /// tested even after one fails.
        /// </summary>
        public bool QualityCheck(IQualityRepository qualityRepository, IPossessesQualities possessesQualities)
        {
            bool isMet = true;
            foreach (QualityRequirement qualityRequirement in QualityRequirements)
            {
                if (!qualityRequirement.Test(qualityRepository, possessesQualities))
                {
                    isMet = false;
                }
            }

            return isMet;
        }
        
        /// <summary>
        /// Follows the same rule as QualityCheck, applied to the agent context.
        /// </summary>
        public bool ConditionCheck(IAgentContext agentContext)
        {
            bool isMet = true;
            foreach (Test condition in Conditions)
            {
                if (!condition.IsMet(agentContext))
                {
                    isMet = false;
                }
            }

            return isMet;
        }
    }   
}
