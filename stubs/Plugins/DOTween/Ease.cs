// Stand-in for DOTween's DG.Tweening.Ease (the eases src/ uses, the default OutQuad, and Linear).
using System;

namespace DG.Tweening
{
    public enum Ease
    {
        Linear,
        InSine,
        InOutSine,
        OutQuad
    }

    internal static class EaseFunctions
    {
        public static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.InSine: return 1f - (float)Math.Cos(t * Math.PI / 2);
                case Ease.InOutSine: return (1f - (float)Math.Cos(t * Math.PI)) / 2f;
                case Ease.OutQuad: return t * (2f - t);
                default: return t;
            }
        }
    }
}
