/*
 * Converts between linear gain and decibels using a factor of 30 rather than 20, with a linear 0
 * mapped to the -144 dB floor.
 */
using UnityEngine;

namespace Galdelio.Assets.Code.Galdelio.Audio.Helpers
{
	public static class AudioHelper
	{
		public const float SMOOTHSTEP = 30f;
		public const float POWERNUMBER = 10f;
		public const float MINATTEN = -144f;


		/// <summary>
		/// For example, 0.1 gives 30·log10(0.1) = -30 dB, and DecibelToLinear(-30) returns 0.1.
		/// </summary>
		public static float LinearToDecibel(float linear)
		{
			float dB;
			if (linear != 0)
				dB = SMOOTHSTEP * Mathf.Log10(linear);
			else
				dB = MINATTEN;
			return dB;
		}

		public static float DecibelToLinear(float dB)
		{
			return Mathf.Pow(POWERNUMBER, dB / SMOOTHSTEP);
		}
	}
}
