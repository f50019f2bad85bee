/*
 * Reads world data: all regions or one region, ring data for a segment, scene data, and experience
 * for a region. It also gives per-segment libraries of discovery, spectacle and decoration scenes.
 */
using System.Collections.Generic;
using Galdelio.Assets.Code.Galdelio.Game.Procedural_Generation.Classes;

namespace Galdelio.Assets.Code.Galdelio.Game.Procedural_Generation.Interfaces
{
    public interface IWorldDataRepository
    {
        RegionData[] GetAllRegions();
        RegionData GetRegion(Region region);
        RingData GetRing(Segment segment);
        SceneData GetScene(GaldelioScene scene);
        /// <summary>
        /// Takes and returns a string, unlike GetRegion, which takes a Region and returns
        /// RegionData.
        /// </summary>
        string GetRegionById(string regionId);
        int ReturnExperienceForRegion(Region region);
        List<SceneData> ReturnDiscoveryLibraryForSegment(Segment seg);
        List<SceneData> ReturnSpectacleLibraryForSegment(Segment seg);
        List<SceneData> ReturnDecorationLibraryForSegment(Segment seg);
    }
}
