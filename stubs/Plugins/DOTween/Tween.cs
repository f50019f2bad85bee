// Stand-in for DOTween's DG.Tweening.Tween, Tweener and Sequence (the members src/ calls).
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    /// <summary>
    /// A timed change. Root tweens are stepped by the hidden driver each frame; tweens appended to a
    /// sequence are stepped by that sequence.
    /// </summary>
    public abstract class Tween
    {
        internal float Duration;
        internal float Elapsed;
        internal bool Killed;
        internal bool InSequence;

        /// <summary>Stops the tween; with complete it first jumps to its end value.</summary>
        public void Kill(bool complete = false)
        {
            if (Killed)
                return;
            if (complete)
                Goto(Duration);
            Killed = true;
            OnKilled();
        }

        internal virtual void OnKilled()
        {
        }

        /// <summary>Moves to the given time since the tween started.</summary>
        internal abstract void Goto(float time);
    }

    /// <summary>
    /// Tweens one value: its start is read on its first step, then each step writes the eased blend
    /// between start and end until the end is reached.
    /// </summary>
    public sealed class Tweener : Tween
    {
        private readonly Func<Action<float>> _startup;
        private Action<float> _apply;
        private bool _done;
        internal Ease Ease = Ease.OutQuad;

        internal Tweener(Func<Action<float>> startup, float duration)
        {
            _startup = startup;
            Duration = duration;
            TweenDriver.Add(this);
        }

        internal override void Goto(float time)
        {
            if (Killed || _done)
                return;
            if (_apply == null)
                _apply = _startup();
            float t = Duration <= 0f ? 1f : Math.Min(1f, time / Duration);
            _done = t >= 1f;
            _apply(EaseFunctions.Evaluate(Ease, t));
        }
    }

    /// <summary>Plays appended tweens and intervals one after another.</summary>
    public sealed class Sequence : Tween
    {
        private readonly List<KeyValuePair<float, Tween>> _children = new List<KeyValuePair<float, Tween>>();

        internal Sequence()
        {
            TweenDriver.Add(this);
        }

        public Sequence Append(Tween tween)
        {
            tween.InSequence = true;
            _children.Add(new KeyValuePair<float, Tween>(Duration, tween));
            Duration += tween.Duration;
            return this;
        }

        public Sequence AppendInterval(float interval)
        {
            Duration += interval;
            return this;
        }

        internal override void Goto(float time)
        {
            foreach (var child in _children)
            {
                if (time >= child.Key)
                    child.Value.Goto(time - child.Key);
            }
        }

        internal override void OnKilled()
        {
            foreach (var child in _children)
                child.Value.Kill();
        }
    }
}
