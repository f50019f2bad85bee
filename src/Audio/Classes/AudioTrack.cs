/*
 * Plain data describing a music request: the clip, its priority, a delay, and whether it loops,
 * which defaults to off.
 */
using ModestTree;
using UnityEngine;

namespace Galdelio.Assets.Code.Galdelio.Audio.Classes
{
	public class AudioTrack
	{
		public AudioClip Track;
		public int Priority;
		public float Delay;
		public bool Loops;

		public AudioTrack(AudioClip track, int priority, float delay, bool loops = false)
		{
			Track = track;
			Priority = priority;
			Delay = delay;
			Loops = loops;
		}
	}
}
