/*
 * Truncates a float toward zero to the given number of decimals by scaling by 10^digits in double,
 * e.g. 2.678 with 1 gives 2.6.
 */
using System;
using UnityEngine;

namespace Galdelio.Assets.Code.Galdelio.Game.Helpers
{
    public static class MathsHelpers
    {
        public static float Truncate(this float value, int digits)
        {
            double mult = Math.Pow(10.0, digits);
            double result = Math.Truncate(mult * value) / mult;
            return (float)result;
        }
    }
}
