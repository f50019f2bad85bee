/*
 * Asset holding the music clips for victory and terror moments.
 */
using UnityEngine;

namespace Galdelio.Assets.Code.Galdelio.Audio.ScriptableObjects
{
	public class MusicTracks : ScriptableObject
	{
        public AudioClip VictoryMusic;
        public AudioClip Terror;
	}
}
