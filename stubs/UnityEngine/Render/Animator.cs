// Stand-in for Unity's Animator, RuntimeAnimatorController, AnimationClip, AnimationEvent, AnimatorStateInfo and the
// legacy Animation component (engine API used by src/). No curves: a controller is a list of parameters and
// states (each with a clip, its events and its outgoing transitions), authored in code or JSON by the host.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum AnimatorUpdateMode { Normal, AnimatePhysics, UnscaledTime }

    public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4, Trigger = 9 }

    // Stand-in-only authoring types (Unity keeps these in the editor assembly).
    public enum AnimatorConditionMode { If = 1, IfNot = 2, Greater = 3, Less = 4, Equals = 6, NotEqual = 7 }

    public class AnimatorControllerParameter
    {
        public string name;
        public AnimatorControllerParameterType type;
        public float defaultFloat;
        public int defaultInt;
        public bool defaultBool;
        public int nameHash => Animator.StringToHash(name);
    }

    public class AnimatorCondition
    {
        public AnimatorConditionMode mode;
        public string parameter;
        public float threshold;
    }

    public class AnimatorStateTransition
    {
        public string destinationState;
        public bool hasExitTime;
        public float exitTime = 1f;
        public AnimatorCondition[] conditions = new AnimatorCondition[0];
    }

    public class AnimatorState
    {
        public string name;
        public AnimationClip motion;
        public float speed = 1f;
        public AnimatorStateTransition[] transitions = new AnimatorStateTransition[0];
    }

    public class AnimationEvent
    {
        public float time;
        public string functionName;
        public string stringParameter;
        public float floatParameter;
        public int intParameter;
    }

    public class AnimationClip : Object
    {
        public float length = 1f;
        public float frameRate = 60f;
        public bool isLooping;
        public AnimationEvent[] events = new AnimationEvent[0];
    }

    public class RuntimeAnimatorController : Object
    {
        public AnimatorControllerParameter[] parameters = new AnimatorControllerParameter[0];
        public AnimatorState[] states = new AnimatorState[0];
        public AnimatorStateTransition[] anyStateTransitions = new AnimatorStateTransition[0];
        // The first state when empty.
        public string defaultState;

        public AnimationClip[] animationClips => states.Where(s => s.motion != null).Select(s => s.motion).Distinct().ToArray();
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

    // Each frame (after Update) it takes the first transition whose conditions hold (any-state ones
    // first; used triggers are consumed), advances the state's clock and sends the clip events it passes
    // to the object's MonoBehaviours. Transitions are instant.
    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        public float speed = 1f;
        /// <summary>
        /// This field is never read. The stub has no curves, so the transform never moves from
        /// animation. In Unity, root motion drives the transform when this is set.
        /// </summary>
        public bool applyRootMotion;
        /// <summary>
        /// Only UnscaledTime changes anything (see Update). AnimatePhysics still steps by the
        /// frame's scaled delta inside Update, while Unity advances such animators in the physics
        /// loop.
        /// </summary>
        public AnimatorUpdateMode updateMode;

        readonly Dictionary<int, object> _values = new Dictionary<int, object>();
        AnimatorState _state;
        float _time;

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

        T Get<T>(int hash, Func<AnimatorControllerParameter, T> def)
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
                Debug.LogWarning($"Animator on {name}: parameter hash {hash} does not exist.");
        }

        public void SetFloat(string name, float value) => SetFloat(StringToHash(name), value);
        public void SetFloat(int id, float value) => Set(id, value);
        public float GetFloat(string name) => GetFloat(StringToHash(name));
        public float GetFloat(int id) => Get(id, p => p.defaultFloat);
        public void SetInteger(string name, int value) => SetInteger(StringToHash(name), value);
        public void SetInteger(int id, int value) => Set(id, value);
        public int GetInteger(string name) => GetInteger(StringToHash(name));
        public int GetInteger(int id) => Get(id, p => p.defaultInt);
        public void SetBool(string name, bool value) => SetBool(StringToHash(name), value);
        public void SetBool(int id, bool value) => Set(id, value);
        public bool GetBool(string name) => GetBool(StringToHash(name));
        public bool GetBool(int id) => Get(id, p => p.defaultBool);
        public void SetTrigger(string name) => SetTrigger(StringToHash(name));
        public void SetTrigger(int id) => Set(id, true);
        public void ResetTrigger(string name) => ResetTrigger(StringToHash(name));
        public void ResetTrigger(int id) => Set(id, false);

        /// <summary>
        /// The layer argument is ignored, because every state sits on one base layer. Unity looks
        /// the state up on the given layer, or on the first layer that has it when the argument is
        /// -1.
        /// </summary>
        public void Play(string stateName, int layer = -1, float normalizedTime = 0f)
        {
            var s = runtimeAnimatorController?.states.FirstOrDefault(x => x.name == stateName || "Base Layer." + x.name == stateName);
            if (s == null)
            {
                Debug.LogWarning($"Animator on {name}: state {stateName} could not be found.");
                return;
            }
            Enter(s, normalizedTime * Length(s));
        }

        public void Play(int stateNameHash, int layer = -1, float normalizedTime = 0f) =>
            Play(runtimeAnimatorController?.states.FirstOrDefault(s => StringToHash(s.name) == stateNameHash)?.name ?? "", layer, normalizedTime);

        /// <summary>
        /// This always returns false, since transitions here switch state at once. Unity returns
        /// true while a blended transition is running.
        /// </summary>
        public bool IsInTransition(int layerIndex) => false;

        /// <summary>
        /// layerIndex is ignored and the base-layer state is always returned. Unity reports the
        /// state of the layer asked for.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            var s = Current();
            if (s == null)
                return default;
            var length = Length(s);
            return new AnimatorStateInfo
            {
                Name = s.name,
                length = length,
                speed = s.speed,
                loop = s.motion != null && s.motion.isLooping,
                normalizedTime = length > 0 ? _time / length : 0
            };
        }

        static float Length(AnimatorState s) => s.motion != null ? s.motion.length : 1f;

        AnimatorState Current()
        {
            var c = runtimeAnimatorController;
            if (_state == null && c != null && c.states.Length > 0)
                Enter(c.states.FirstOrDefault(s => s.name == c.defaultState) ?? c.states[0], 0);
            return _state;
        }

        void Enter(AnimatorState s, float time)
        {
            _state = s;
            _time = time;
            Fire(time - 1e-6f, time);
        }

        void Update()
        {
            if (Current() == null)
                return;
            var length = Length(_state);
            var t = runtimeAnimatorController.anyStateTransitions.Concat(_state.transitions)
                .FirstOrDefault(x => (!x.hasExitTime || _time >= x.exitTime * length) && x.conditions.All(Holds));
            if (t != null)
            {
                foreach (var c in t.conditions)
                    if (Param(StringToHash(c.parameter))?.type == AnimatorControllerParameterType.Trigger)
                        _values[StringToHash(c.parameter)] = false;
                var next = runtimeAnimatorController.states.FirstOrDefault(s => s.name == t.destinationState);
                if (next != null)
                {
                    Enter(next, 0);
                    return;
                }
            }
            var from = _time;
            _time += (updateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime) * speed * _state.speed;
            Fire(from, _time);
        }

        bool Holds(AnimatorCondition c)
        {
            var p = Param(StringToHash(c.parameter));
            if (p == null)
                return false;
            var id = p.nameHash;
            float v = p.type == AnimatorControllerParameterType.Float ? GetFloat(id)
                : p.type == AnimatorControllerParameterType.Int ? GetInteger(id)
                : GetBool(id) ? 1 : 0;
            switch (c.mode)
            {
                case AnimatorConditionMode.If: return v != 0;
                case AnimatorConditionMode.IfNot: return v == 0;
                case AnimatorConditionMode.Greater: return v > c.threshold;
                case AnimatorConditionMode.Less: return v < c.threshold;
                case AnimatorConditionMode.Equals: return v == c.threshold;
                default: return v != c.threshold;
            }
        }

        // Sends the events of the current clip whose time lies in (from, to]; a looping clip wraps.
        void Fire(float from, float to)
        {
            var clip = _state.motion;
            if (clip == null || clip.events.Length == 0 || to <= from)
                return;
            var len = clip.length;
            foreach (var e in clip.events.OrderBy(x => x.time))
            {
                var hit = clip.isLooping && len > 0
                    ? Math.Floor((to - e.time) / len) > Math.Floor((from - e.time) / len)
                    : e.time > from && e.time <= to;
                if (!hit || _state != null && _state.motion != clip)
                    continue;
                Messages.Send(gameObject, e.functionName, t => t == typeof(string) ? e.stringParameter
                    : t == typeof(float) ? e.floatParameter : t == typeof(int) ? e.intParameter : (object)e);
            }
        }
    }

    // Legacy Animation component: plays its clip; isPlaying while the clip runs.
    public class Animation : Behaviour
    {
        public AnimationClip clip;
        /// <summary>
        /// This flag is never read, and nothing plays the clip when the object starts. Unity's
        /// legacy Animation plays its default clip automatically when this is true.
        /// </summary>
        public bool playAutomatically = true;
        float _end = float.NegativeInfinity;

        public bool isPlaying => Time.time < _end;

        public bool Play()
        {
            if (clip == null)
                return false;
            _end = clip.isLooping ? float.PositiveInfinity : Time.time + clip.length;
            return true;
        }

        public void Stop() => _end = float.NegativeInfinity;
    }
}
