/*
 * Asset holding the array of region definitions, created from the Unity asset menu.
 */
using UnityEngine;

namespace Galdelio.Assets.Code.Galdelio.Game.Procedural_Generation.Classes
{
    [CreateAssetMenu(fileName = "RegionLibrary", menuName = "Galdelio Objects/Regions/New Region Library", order = 1)]
    public class RegionLibrary : ScriptableObject
    {
        public RegionData[] GaldelioRegions;
    }
}
