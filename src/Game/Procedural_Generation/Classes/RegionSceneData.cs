/*
 * Plain holder for six scene libraries: decorations, discoveries, spectacles, and ports for each
 * of the three rings.
 */
using UnityEngine;

namespace Galdelio.Assets.Code.Galdelio.Game.Procedural_Generation.Classes
{
    public class RegionSceneData
    {
        public SceneLibrary DecorationsData;

        public SceneLibrary DiscoveriesData;

        public SceneLibrary SpectaclesData;

        public SceneLibrary CorePortsData;

        public SceneLibrary InnerPortsData;

        public SceneLibrary OuterPortsData;
    }
}
