/*
 * Pairs a scene library with an integer count for one scene category.
 */
using System;
using UnityEngine;

namespace Galdelio.Assets.Code.Galdelio.Game.Procedural_Generation.Classes
{
    [Serializable]
    public class SceneCollectionData
    {
        public SceneLibrary Library;

        public int Count;
    }
}
