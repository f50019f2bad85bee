// Stand-in for Unity's UnityEngine.Audio AudioMixer, AudioMixerGroup and AudioMixerSnapshot: exposed parameter
// values, group lookup and the current snapshot (no mixing). An asset lists its group paths (e.g. "Master/Music"),
// snapshot names and parameter defaults; a blank one has just the "Master" group.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        [SerializeField] private List<string> m_Groups = new List<string>();
        [SerializeField] private List<string> m_Snapshots = new List<string>();
        [SerializeField] private Dictionary<string, float> m_Parameters = new Dictionary<string, float>();

        [NonSerialized] private List<AudioMixerGroup> _groups;
        [NonSerialized] private List<AudioMixerSnapshot> _snapshots;
        [NonSerialized] private Dictionary<string, float> _values;

        public AudioMixerGroup outputAudioMixerGroup;

        /// <summary>Stand-in only: the snapshot last transitioned to, and the time it was given to get there.</summary>
        public AudioMixerSnapshot currentSnapshot { get; private set; }
        public float lastTransitionTime { get; private set; }

        private List<AudioMixerGroup> Groups
        {
            get
            {
                if (_groups == null)
                {
                    var paths = m_Groups.Count > 0 ? m_Groups : new List<string> { "Master" };
                    _groups = paths.Select(p => new AudioMixerGroup(this, p)).ToList();
                }
                return _groups;
            }
        }

        private List<AudioMixerSnapshot> Snapshots
        {
            get { return _snapshots ?? (_snapshots = m_Snapshots.Select(n => new AudioMixerSnapshot(this, n)).ToList()); }
        }

        private Dictionary<string, float> Values
        {
            get { return _values ?? (_values = new Dictionary<string, float>(m_Parameters)); }
        }

        /// <summary>Groups whose path ("Master/Music") contains subPath, ignoring case.</summary>
        public AudioMixerGroup[] FindMatchingGroups(string subPath)
        {
            return Groups.Where(g => g.path.IndexOf(subPath ?? "", StringComparison.OrdinalIgnoreCase) >= 0).ToArray();
        }

        public AudioMixerSnapshot FindSnapshot(string name)
        {
            return Snapshots.FirstOrDefault(s => s.name == name);
        }

        public bool SetFloat(string name, float value)
        {
            Values[name] = value;
            return true;
        }

        /// <summary>False for a parameter neither set nor given a default.</summary>
        public bool GetFloat(string name, out float value)
        {
            return Values.TryGetValue(name, out value);
        }

        public bool ClearFloat(string name)
        {
            if (m_Parameters.TryGetValue(name, out var value))
            {
                Values[name] = value;
                return true;
            }
            return Values.Remove(name);
        }

        /// <summary>The heaviest snapshot becomes current.</summary>
        public void TransitionToSnapshots(AudioMixerSnapshot[] snapshots, float[] weights, float timeToReach)
        {
            var best = -1;
            for (var i = 0; i < snapshots.Length && i < weights.Length; i++)
            {
                if (best < 0 || weights[i] > weights[best])
                {
                    best = i;
                }
            }
            if (best >= 0)
            {
                SetSnapshot(snapshots[best], timeToReach);
            }
        }

        internal void SetSnapshot(AudioMixerSnapshot snapshot, float timeToReach)
        {
            currentSnapshot = snapshot;
            lastTransitionTime = timeToReach;
        }
    }

    public class AudioMixerGroup : Object
    {
        public AudioMixerGroup() { }

        public AudioMixerGroup(AudioMixer mixer, string path)
        {
            audioMixer = mixer;
            this.path = path;
            name = path.Substring(path.LastIndexOf('/') + 1);
        }

        public AudioMixer audioMixer { get; private set; }

        /// <summary>Stand-in only: the group's path in its mixer, e.g. "Master/Music".</summary>
        public string path { get; private set; } = "";
    }

    public class AudioMixerSnapshot : Object
    {
        public AudioMixerSnapshot() { }

        public AudioMixerSnapshot(AudioMixer mixer, string name)
        {
            audioMixer = mixer;
            this.name = name;
        }

        public AudioMixer audioMixer { get; private set; }

        /// <summary>Makes this the mixer's current snapshot (a snapshot loaded on its own has no mixer).</summary>
        public void TransitionTo(float timeToReach)
        {
            audioMixer?.SetSnapshot(this, timeToReach);
        }
    }
}
