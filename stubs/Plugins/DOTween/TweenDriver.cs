// Stand-in for DOTween's hidden update component: steps the root tweens each frame by Time.deltaTime.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    internal class TweenDriver : MonoBehaviour
    {
        private static TweenDriver _instance;
        private static readonly List<Tween> Tweens = new List<Tween>();

        static TweenDriver()
        {
            EngineLoop.Resetting += () =>
            {
                Tweens.Clear();
                _instance = null;
            };
        }

        public static void Add(Tween tween)
        {
            if (_instance == null)
            {
                var go = new GameObject("[DOTween]");
                DontDestroyOnLoad(go);
                _instance = go.AddComponent<TweenDriver>();
            }
            Tweens.Add(tween);
        }

        private void Update()
        {
            float dt = Time.deltaTime;
            foreach (var tween in Tweens.ToArray())
            {
                if (tween.Killed || tween.InSequence)
                    continue;
                tween.Elapsed += dt;
                try
                {
                    tween.Goto(tween.Elapsed);
                }
                catch (Exception)
                {
                    // A target that is gone ends its tween, as DOTween's safe mode does.
                    tween.Kill();
                }
                if (tween.Elapsed >= tween.Duration)
                    tween.Kill();
            }
            Tweens.RemoveAll(t => t.Killed || t.InSequence);
        }
    }
}
