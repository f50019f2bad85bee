/*
 * Scores how close a measured value is to Value.
 */
using System;
using UnityEngine;

namespace Galdelio.Assets.Code.Galdelio.AI
{
    [Serializable]
    public class Score : Condition
    {
        public float Value;
        public float Range;
        public float Weight = 1.0f;

        /// <summary>
        /// The score is 1 - |test - Value| / Range, clamped to 0..1, then times Weight, and a
        /// negative Weight inverts it first. With Value 10, Range 5 and test 12 the score is 0.6,
        /// so Weight 2 gives 1.2 and Weight -1 gives 0.4.
        /// </summary>
        public float ScoreNode(IAgentContext agentContext)
        {
            var testValue = Evaluate(agentContext);
            var value = (testValue - Value)/Range;
            if (value < 0)
            {
                value = -value;
            }

            value = 1 - value;
            value = Mathf.Clamp(value, 0, 1);
            if (Weight < 0)
            {
                value = 1 - value;
                value *= -Weight;
            }
            else
            {
                value *= Weight;
            }
            return value;
        }
    }
}
