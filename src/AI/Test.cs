/*
 * A condition that passes when its evaluated value lies within Min..Max, inclusive.
 */
using System;
using UnityEngine;

namespace Galdelio.Assets.Code.Galdelio.AI
{
    [Serializable]
    public class Test : Condition
    {
        public float Max;
        public float Min;

        public Test()
        {
            Max = -1;
            Min = 0;
        }

        private bool InRange(float value)
        {
            // A bound whose int truncation is -1 (so -1.5 too) is ignored; the defaults Max -1 and
            // Min 0 accept any value from 0 up.
            return ((int)Max == -1 || value <= Max) && ((int)Min == -1 || value >= Min);
        }

        public bool IsMet(IAgentContext agentContext)
        {
            if (Type == ConditionType.None)
            {
                return false;
            }
            
            return InRange(Evaluate(agentContext));
        }
    }
}
