// Stand-in for Unity's Animator, RuntimeAnimatorController, AnimationClip, AnimatorStateInfo and the legacy
// Animation component (engine API used by src/). No curves: parameters and the current state's clock only.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4, Trigger = 9 }

    public class AnimatorControllerParameter
    {
        public string name;
        public AnimatorControllerParameterType type;
        public float defaultFloat;
        public int defaultInt;
        public bool defaultBool;
        public int nameHash => Animator.StringToHash(name);
    }

    public class AnimationClip : Object
    {
        public float length = 1f;
        public bool isLooping;
        public float frameRate = 60f;
    }

    // A controller lists its parameters and its states (one clip per state, named after it).
    public class RuntimeAnimatorController : Object
    {
        public AnimatorControllerParameter[] parameters = new AnimatorControllerParameter[0];
        public string defaultState;
        public AnimationClip[] clips = new AnimationClip[0];

        public AnimationClip[] animationClips => clips;
    }

    public struct AnimatorStateInfo
    {
        internal string Name;
        public int fullPathHash => Animator.StringToHash("Base Layer." + Name);
        public int shortNameHash => Animator.StringToHash(Name);
        public float length { get; internal set; }
        public float normalizedTime { get; internal set; }
        public float speed { get; internal set; }
        public bool loop { get; internal set; }
        public bool IsName(string name) => name == Name || name == "Base Layer." + Name;
    }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        public float speed = 1f;
        public bool applyRootMotion;

        readonly Dictionary<int, object> _values = new Dictionary<int, object>();
        string _state;
        float _stateStart = float.NaN;
        string _next;
        float _fadeEnd;

        public static int StringToHash(string name)
        {
            // FNV-1a, stable across runs.
            unchecked
            {
                var h = 2166136261u;
                foreach (var c in name ?? "")
                    h = (h ^ c) * 16777619u;
                return (int)h;
            }
        }

        public AnimatorControllerParameter[] parameters =>
            runtimeAnimatorController != null ? runtimeAnimatorController.parameters : new AnimatorControllerParameter[0];

        public int parameterCount => parameters.Length;

        AnimatorControllerParameter Param(int hash) => parameters.FirstOrDefault(p => p.nameHash == hash);

        T Get<T>(int hash, AnimatorControllerParameterType type, Func<AnimatorControllerParameter, T> def)
        {
            var p = Param(hash);
            if (p == null)
                return default;
            return _values.TryGetValue(hash, out var v) && v is T t ? t : def(p);
        }

        // Unknown parameters are ignored, as in Unity (which warns).
        void Set(int hash, object value)
        {
            if (Param(hash) != null)
                _values[hash] = value;
            else
                Debug.LogWarning($"Parameter hash {hash} does not exist.");
        }

        public void SetFloat(string name, float value) => SetFloat(StringToHash(name), value);
        public void SetFloat(int id, float value) => Set(id, value);
        public float GetFloat(string name) => GetFloat(StringToHash(name));
        public float GetFloat(int id) => Get(id, AnimatorControllerParameterType.Float, p => p.defaultFloat);
        public void SetInteger(string name, int value) => SetInteger(StringToHash(name), value);
        public void SetInteger(int id, int value) => Set(id, value);
        public int GetInteger(string name) => GetInteger(StringToHash(name));
        public int GetInteger(int id) => Get(id, AnimatorControllerParameterType.Int, p => p.defaultInt);
        public void SetBool(string name, bool value) => SetBool(StringToHash(name), value);
        public void SetBool(int id, bool value) => Set(id, value);
        public bool GetBool(string name) => GetBool(StringToHash(name));
        public bool GetBool(int id) => Get(id, AnimatorControllerParameterType.Bool, p => p.defaultBool);
        public void SetTrigger(string name) => SetTrigger(StringToHash(name));
        public void SetTrigger(int id) => Set(id, true);
        public void ResetTrigger(string name) => ResetTrigger(StringToHash(name));
        public void ResetTrigger(int id) => Set(id, false);

        public bool IsParameterControlledByCurve(string name) => false;

        public void Play(string stateName, int layer = -1, float normalizedTime = 0f)
        {
            _state = stateName;
            _next = null;
            _stateStart = Time.time - normalizedTime * Clip(stateName).length / Mathf.Max(speed, 0.0001f);
        }

        public void Play(int stateNameHash, int layer = -1, float normalizedTime = 0f) =>
            Play(StateName(stateNameHash), layer, normalizedTime);

        // The fade is a transition of the given normalized duration; the target becomes current when it ends.
        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer = -1, float normalizedTimeOffset = 0f)
        {
            Current();
            if (_state == null)
            {
                Play(stateName, layer, normalizedTimeOffset);
                return;
            }
            _next = stateName;
            _fadeEnd = Time.time + normalizedTransitionDuration * Clip(_state).length / Mathf.Max(speed, 0.0001f);
        }

        public void CrossFade(int stateHashName, float normalizedTransitionDuration, int layer = -1) =>
            CrossFade(StateName(stateHashName), normalizedTransitionDuration, layer);

        public bool IsInTransition(int layerIndex)
        {
            Current();
            return _next != null;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            var name = Current();
            var clip = Clip(name);
            var elapsed = (Time.time - _stateStart) * speed;
            return new AnimatorStateInfo
            {
                Name = name,
                length = clip.length,
                speed = speed,
                loop = clip.isLooping,
                normalizedTime = clip.length > 0 ? elapsed / clip.length : 0
            };
        }

        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex)
        {
            Current();
            if (_next == null)
                return default;
            var clip = Clip(_next);
            return new AnimatorStateInfo { Name = _next, length = clip.length, speed = speed, loop = clip.isLooping };
        }

        string Current()
        {
            if (_state == null)
            {
                var c = runtimeAnimatorController;
                var first = c?.defaultState ?? c?.clips.FirstOrDefault()?.name;
                if (first == null)
                    return "";
                Play(first);
            }
            if (_next != null && Time.time >= _fadeEnd)
            {
                var n = _next;
                _stateStart = _fadeEnd;
                _state = n;
                _next = null;
            }
            return _state;
        }

        string StateName(int hash) =>
            runtimeAnimatorController?.clips.Select(c => c.name).FirstOrDefault(n => StringToHash(n) == hash) ?? hash.ToString();

        AnimationClip Clip(string state) =>
            runtimeAnimatorController?.clips.FirstOrDefault(c => c != null && c.name == state) ?? new AnimationClip { length = 0 };
    }

    // Legacy Animation component: plays its clip; isPlaying while the clip runs.
    public class Animation : Behaviour
    {
        public AnimationClip clip;
        public bool playAutomatically = true;
        float _end = float.NegativeInfinity;

        public bool isPlaying => Time.time < _end || (clip != null && clip.isLooping && !float.IsNegativeInfinity(_end));

        public bool Play()
        {
            if (clip == null)
                return false;
            _end = Time.time + clip.length;
            return true;
        }

        public void Stop() => _end = float.NegativeInfinity;
    }
}
