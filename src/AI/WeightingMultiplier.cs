/*
 * Pairs a factor for Tactic.GetWeight with the Test that enables it.
 */
using System;
using UnityEngine;

namespace Galdelio.Assets.Code.Galdelio.AI
{
    [Serializable]
    public class WeightingMultiplier
    {
        public int Multiplier;
        public Test Condition;
    }
}
