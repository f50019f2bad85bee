/*
 * Asset referencing two audio mixer snapshots, a default mix and an environment dip.
 */
using UnityEngine;
using UnityEngine.Audio;

namespace Galdelio.Assets.Code.Galdelio.Audio.ScriptableObjects
{
	public class SnapshotList : ScriptableObject
	{
        public AudioMixerSnapshot Default;
        public AudioMixerSnapshot DipEnvironment;
	}
}
