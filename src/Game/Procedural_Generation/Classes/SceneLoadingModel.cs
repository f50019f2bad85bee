/*
 * Bundles what one scene load needs: the saved GaldelioScene, its SceneData template and a world
 * position.
 */
using UnityEngine;

namespace Galdelio.Assets.Code.Galdelio.Game.Procedural_Generation.Classes
{
    public class SceneLoadingModel
    {
        public GaldelioScene GaldelioScene;

        public SceneData SceneData;

        public Vector2 Position;

        public SceneLoadingModel(GaldelioScene galdelioScene, SceneData sceneData, Vector2 position)
        {
            GaldelioScene = galdelioScene;
            SceneData = sceneData;
            Position = position;
        }
    }
}
