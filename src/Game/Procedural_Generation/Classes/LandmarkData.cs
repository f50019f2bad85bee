using Galdelio.Assets.Code.Galdelio.Game.Procedural_Generation.SceneBehaviourScripts;
using UnityEngine;

namespace Galdelio.Assets.Code.Galdelio.Game.Procedural_Generation.Classes
{
    /// <summary>
    /// Saved description of one landmark inside a scene template.
    /// </summary>
    [System.Serializable]
    public class LandmarkData
    {
        public string Name;

        public string ID;

        public string Label;

        public LabelBehavior.LabelType LabelType;

        public LandmarkType Type;

        /// <summary>
        /// Offset from the owning scene's origin, taken from the landmark's local transform.
        /// </summary>
        public Vector2 LocalPosition;
    }
}
