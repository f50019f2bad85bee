/*
 * A data asset for one AI behaviour, setting how likely an agent is to pick it and how it rates
 * candidate nodes. GetWeight gives zero unless the tags match, and otherwise BaseWeight times the
 * multipliers whose conditions hold. GetNodeScore averages its Score entries by absolute weight.
 */
using System.Collections.Generic;
using System.Linq;
using Priderel.Core.Attributes;
using Galdelio.Assets.Code.Galdelio.Utilities.ExtensionMethods;
using UnityEngine;

namespace Galdelio.Assets.Code.Galdelio.AI
{
    [CreateAssetMenu(fileName = "Tactic", menuName = "Galdelio Objects/AI/Tactic", order = 2)]
    [Serializable]
    public class Tactic : ScriptableObject
    {
        public string Name;
		public AgentTag[] Tags;
		public int BaseWeight;
        public List<WeightingMultiplier> Multipliers;
        public List<Score> NodeWeighting;
        [Serializable]
        public Test CompletionCondition;
        public Tactic CompletionTactic;
        [Serializable]
        public Test FailureCondition;
        public Tactic FailureTactic;
        public float Timeout = -1;
        public bool PlayerFacing;
        
        //Abilities
        [Header("Abilities")]
        public bool WeaponPrimary;
        public bool WeaponSecondary;
        public bool WeaponRamming;
        public bool WeaponMeleeAttacking;

        public const int DEFAULT_BASE_WEIGHT = 10;

        /// <summary>
        /// Gives a new asset BaseWeight 10, an empty multiplier list and a None completion test,
        /// which Test.IsMet reports as unmet.
        /// </summary>
        public Tactic()
        {
            BaseWeight = DEFAULT_BASE_WEIGHT;
            if (CompletionCondition == null)
            {
                CompletionCondition = new Test(){Type = ConditionType.None};
                if (Multipliers == null)
                {
                    Multipliers = new List<WeightingMultiplier>();
                }
            }
        }
        
        public int GetWeight(IAgentContext agentContext)
        {
            if (!Tags.AnyIntersect(agentContext.Tags))
            {
                return 0;
            }

            // The product of BaseWeight and each met multiplier: base 10 with met multipliers 2
            // and 3 gives 60, and a met multiplier of 0 gives 0.
            return Multipliers
                .Where(x => x.Condition.IsMet(agentContext))
                .Select(x => x.Multiplier)
                .Aggregate(BaseWeight, (x, y) => x * y);
        }
        
        public virtual float GetNodeScore(IAgentContext agentContext)
        {
            float combinedScore = 0f;
            var totalWeight = 0f;
            foreach (var score in NodeWeighting)
            {
                combinedScore += score.ScoreNode(agentContext);
                totalWeight += Mathf.Abs(score.Weight);
            }

            // Each score lies between 0 and its |Weight|, so the result is 0..1. For example,
            // scores 1.2 (Weight 2) and 0.4 (Weight -1) give 1.6 / 3, about 0.53.
            combinedScore /= totalWeight;
            return combinedScore;
        }
    }
}
