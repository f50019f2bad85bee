using Galdelio.Assets.Code.Galdelio.Game.Config;
using UnityEngine;

namespace Galdelio.Assets.Code.Galdelio.Game.Level_Mechanics
{
    /// <summary>
    /// Asset listing every level in order (Resources "Configuration/Galdelio Level Progression").
    /// </summary>
    [CreateAssetMenu(fileName = "Galdelio Level Progression", menuName = "Galdelio Objects/Configuration/Level Progression", order = 2)]
    public class LevelProgression : ScriptableObject, ILevelProgression
    {
        [SerializeField]
        private LevelProperties[] _levels = new LevelProperties[0];

        // A member cannot share its class's name, so the interface member is explicit.
        LevelProperties[] ILevelProgression.LevelProgression
        {
            get { return _levels; }
        }
    }
}
