using System;

namespace Galdelio.Assets.Code.Galdelio.Game.Config
{
    /// <summary>
    /// One captain level: the Level quality value (Stature), the experience needed from the
    /// previous level and the running total needed to reach it.
    /// </summary>
    [Serializable]
    public class LevelProperties
    {
        public int Stature;
        public int ExpRequired;
        public int TotalExpRequired;
    }
}
