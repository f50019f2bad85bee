/*
 * Asset holding a list of SceneData templates, created from the Unity asset menu.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Galdelio.Assets.Code.Galdelio.Game.Procedural_Generation.Classes
{
    [CreateAssetMenu(fileName = "SceneData", menuName = "Galdelio Objects/Scenes/New Scene Library", order = 0)]
    public class SceneLibrary : ScriptableObject
    {
        public List<SceneData> ScenesInLibrary;
    }
}
