/*
 * Asset grouping sound-effect clips by use: general feedback, and UI events such as equipping
 * items, opening the chart and challenge results.
 */
using UnityEngine;

namespace Galdelio.Assets.Code.Galdelio.Audio.ScriptableObjects
{
	public class SFXList : ScriptableObject
	{
        [Header("General")]
        public AudioClip DiscoverLabel;
        public AudioClip LogMessage;

        [Header("UI")]
        public AudioClip Equip;
        public AudioClip Unequip;
		public AudioClip ChartOpen;
        public AudioClip ChartClose;
        public AudioClip ChallengeFail;
		public AudioClip ChallengePartialFail;
        public AudioClip ChallengeSuccess;
	}
}
