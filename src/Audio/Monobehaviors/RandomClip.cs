/*
 * Plays one clip chosen at random from Clips on its own AudioSource, with a random pitch between
 * MinPitch and MaxPitch. Starting a new clip replaces any clip still playing.
 */
using System.Linq;
using UnityEngine;

namespace Galdelio.Assets.Code.Galdelio.Audio.Monobehaviors
{
	[RequireComponent(typeof(AudioSource))]
	public class RandomClip : MonoBehaviour
	{
		[HideInInspector]
		public AudioClip[] Clips;

		[Range(-3,1)]public float MinPitch = 1;
		[Range(1,3)]public float MaxPitch = 1;

		AudioSource _audioSource;
		float _baseVol;

		public bool IsPlaying { get { return _audioSource.isPlaying; } }

		void Awake()
		{
			_audioSource = GetComponent<AudioSource>();
            _audioSource.playOnAwake = false;
            _audioSource.loop = false;
			_baseVol = _audioSource.volume;
		}

		public void PlayRandom(float volumeMod = 1f)
		{
            _audioSource.pitch = Random.Range(MinPitch, MaxPitch);
			// The int Range excludes its upper bound, so each index is equally likely. Clips must
			// not be empty.
			_audioSource.clip = Clips[Random.Range(0,Clips.Count())];
			_audioSource.Play();
		}
	}
}
