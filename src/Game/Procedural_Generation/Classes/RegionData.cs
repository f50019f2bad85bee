/*
 * Asset describing one region, created from the Unity asset menu. Region reads its Id, sizes its
 * fog grid from Radius and takes its Experience from BaseExperience. Core, Inner and Outer hold
 * the per-ring scene settings.
 */
using System.Linq;
using UnityEngine;

namespace Galdelio.Assets.Code.Galdelio.Game.Procedural_Generation.Classes
{
    [CreateAssetMenu(fileName = "RegionData", menuName = "Galdelio Objects/Regions/New RegionData", order = 1)]
    public class RegionData : ScriptableObject
    {
        [UniqueIdentifier]
        public string Id;

        public string Name;

        public string Description;

        public bool Available;

        public bool DLCRegion;

        public Vector2 Position;

        public int Radius = 15000;//Default radius size, if not entered on the Asset.

        [Header("Accrued from Labels & Ports")]
        public int BaseExperience;

        [Space(10)]
        public AudioClip[] CombatTracks;

        public RingData Core;

        public RingData Inner;

        public RingData Outer;
    }
}
