using System.Linq;
using Galdelio.Assets.Code.Galdelio.Game.Procedural_Generation.Classes;
using Galdelio.Assets.Code.Galdelio.Game.Procedural_Generation.Enums;
using Galdelio.Assets.Code.Galdelio.Game.Procedural_Generation.Interfaces;
using System.Collections.Generic;
using Galdelio.Assets.Code.Galdelio.Game.Config;

namespace Galdelio.Assets.Code.Galdelio.Game.Procedural_Generation
{
    /// <summary>
    /// Implementation of World Interface. Contains the utility methods to query
    /// data to find and operate on the correct data for Regions, Rings, Scenes, and SceneData.
    /// </summary>
    public class WorldDataRepository : IWorldDataRepository
    {
        private readonly IConfiguration _configuration;

        private RegionData[] _allRegions;

        public WorldDataRepository(IConfiguration configuration)
        {
            _configuration = configuration;
        }

        /// <summary>
        /// Returns the array of Regions from the configuration.
        /// Uses a private cache to store the data once it has been loaded.
        /// </summary>
        public RegionData[] GetAllRegions()
        {
            // The configured array is read once and held; later calls return the same array, so
            // changes made to it persist for this repository's lifetime.
            if (_allRegions != null)
                return _allRegions;

            // If the configuration yields null, the cache stays empty and the next call reads the
            // configuration again.
            _allRegions = _configuration.BaseGameRegions;
            return _allRegions;
        }

        public RegionData GetRegion(Region region)
        {
            // Matches on region Id only; an Id absent from configuration is treated as fatal here,
            // while GetRegionById falls back to a display string.
            var regionData = GetAllRegions().FirstOrDefault(x => x.Id.Equals(region.Id));

            if (regionData == null)
            {
                throw new System.Exception(
                    "WARNING! Attempted to load a region for a character that no longer exists in the Region Data file.");
            }

            return regionData;
        }

        /// <summary>
        /// Returns the name of the Region as a string.
        /// Can be used for display purposes.
        /// </summary>
        public string GetRegionById(string regionId)
        {
            var regionData = GetAllRegions().FirstOrDefault(x => x.Id.Equals(regionId));
            
            if (regionData == null)
            {
                return "Unknown Region";
            }

            return regionData.Name;

        }

        /// <summary>
        /// Returns the ring data of the segment's region that matches the segment's position.
        /// </summary>
        public RingData GetRing(Segment segment)
        {
            var regionData = GetRegion(segment.ParentRegion);

            switch (ProcGenUtility.DetermineRing(segment.Position))
            {
                case RingPosition.Core:
                    return regionData.Core;
                case RingPosition.Inner:
                    return regionData.Inner;
                case RingPosition.Outer:
                    return regionData.Outer;
            }

            // Reached only when DetermineRing yields a position other than Core, Inner or Outer;
            // callers that read members of the result assume a ring was found.
            return null;
        }

        /// <summary>
        /// Returns the base experience of the given region.
        /// </summary>
        public int ReturnExperienceForRegion(Region region)
        {
            return GetRegion(region).BaseExperience;
        }

        public List<SceneData> ReturnDiscoveryLibraryForSegment(Segment seg)
        {
            var returned = GetRing(seg);

            // A ring with no library yields a fresh empty list so callers can iterate without a
            // null check; otherwise the library's own list is returned, not a copy.
            if (returned.Discoveries.Library == null)
            {
                return new List<SceneData>();
            }

            return returned.Discoveries.Library.ScenesInLibrary;
        }

        public List<SceneData> ReturnSpectacleLibraryForSegment(Segment seg)
        {
            var returned = GetRing(seg);
            if (returned.Spectacles.Library == null)
            {
                return new List<SceneData>();
            }

            return returned.Spectacles.Library.ScenesInLibrary;
        }

        public List<SceneData> ReturnDecorationLibraryForSegment(Segment seg)
        {
            var returned = GetRing(seg);

            if (returned.Decorations.Library == null)
            {
                return new List<SceneData>();
            }

            return returned.Decorations.Library.ScenesInLibrary;
        }

        public SceneData GetScene(GaldelioScene scene)
        {
            // A scene with no parent segment has no ring to look its data up in, so it has none.
            if (scene.ParentSegment == null)
            {
                UnityEngine.Debug.Log("Parent segment is null on scene: " + scene.Name);
                return null;
            }
            var returned = GetAllScenesForSegment(scene.ParentSegment);
            var value = returned.FirstOrDefault(x => x.Id.Equals(scene.Id));
            // A missing scene is logged and null is returned rather than throwing, unlike
            // GetRegion.
            if (value == null)
            {
                UnityEngine.Debug.Log("ERROR: Could not find matching scene called " + scene.Name);
            }

            return value;
        }

        private IEnumerable<SceneData> GetAllScenesForSegment(Segment segment)
        {
            var returnedScenes = new List<SceneData>();
            var ring = GetRing(segment);

            // Essential landmarks come first, then discoveries, spectacles and decorations;
            // GetScene takes the first Id match, so on duplicate Ids this order decides which
            // scene wins.
            returnedScenes.AddRange(ring.EssentialLandmarks.Select(x => x.Scene));
            if (ring.Discoveries.Library != null)
                returnedScenes.AddRange(ring.Discoveries.Library.ScenesInLibrary);
            if (ring.Spectacles.Library != null)
                returnedScenes.AddRange(ring.Spectacles.Library.ScenesInLibrary);
            if (ring.Decorations.Library != null)
                returnedScenes.AddRange(ring.Decorations.Library.ScenesInLibrary);

            return returnedScenes;
        }
    }
}
