// Stand-in for Unity's coroutine scheduler: Coroutine, the yield instructions and their resumption per frame phase.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float Seconds;

        public WaitForSeconds(float seconds) { Seconds = seconds; }
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal enum Phase { Update, Fixed }

        internal MonoBehaviour Owner;
        internal IEnumerator Root;
        internal readonly Stack<IEnumerator> Stack = new Stack<IEnumerator>();
        internal Phase WaitPhase;
        internal int ResumeFrame;
        internal float ResumeTime;
        internal Func<bool> Blocker;
        internal bool Done;
    }

    internal static class Coroutines
    {
        private static readonly List<Coroutine> _running = new List<Coroutine>();

        internal static void Reset() => _running.Clear();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { Owner = owner, Root = routine };
            c.Stack.Push(routine);
            _running.Add(c);
            Advance(c);
            return c;
        }

        internal static void Stop(MonoBehaviour owner, Predicate<Coroutine> match)
        {
            foreach (var c in _running)
            {
                if (c.Owner == (object)owner && match(c)) c.Done = true;
            }
        }

        internal static void StopAll(Component owner)
        {
            foreach (var c in _running)
            {
                if (c.Owner == (object)owner) c.Done = true;
            }
        }

        // Resumes the coroutines waiting on this phase whose condition holds.
        internal static void Run(Coroutine.Phase phase)
        {
            foreach (var c in _running.ToArray())
            {
                if (c.Done || c.WaitPhase != phase) continue;
                if (c.Owner._destroyed) { c.Done = true; continue; }
                if (Time.frameCount < c.ResumeFrame || Time.time < c.ResumeTime) continue;
                if (c.Blocker != null && !c.Blocker()) continue;
                Advance(c);
            }
            _running.RemoveAll(c => c.Done);
        }

        private static void Advance(Coroutine c)
        {
            while (!c.Done)
            {
                var top = c.Stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    c.Done = true;
                    return;
                }
                if (c.Done) return;
                if (!moved)
                {
                    c.Stack.Pop();
                    if (c.Stack.Count == 0) c.Done = true;
                    continue;
                }
                c.WaitPhase = Coroutine.Phase.Update;
                c.ResumeFrame = Time.frameCount + 1;
                c.ResumeTime = 0f;
                c.Blocker = null;
                switch (top.Current)
                {
                    case WaitForSeconds w:
                        c.ResumeTime = Time.time + w.Seconds;
                        return;
                    case WaitForFixedUpdate _:
                        c.WaitPhase = Coroutine.Phase.Fixed;
                        c.ResumeFrame = 0;
                        return;
                    case Coroutine other:
                        c.Blocker = () => other.Done;
                        c.ResumeFrame = 0;
                        if (other.Done) continue;
                        return;
                    case AsyncOperation op:
                        c.Blocker = () => op.isDone;
                        return;
                    case IEnumerator nested:
                        c.Stack.Push(nested);
                        continue;
                    default:
                        return;
                }
            }
        }
    }
}
