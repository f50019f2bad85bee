/*
 * Supports placing scenes in a segment. For each of four scene kinds it gives a recommended count
 * and picks a valid SceneData from the segment and its ring data. It also measures a segment
 * within a region.
 */
using System.Collections.Generic;
using Galdelio.Assets.Code.Galdelio.Game.Procedural_Generation.Classes;

namespace Galdelio.Assets.Code.Galdelio.Game.Procedural_Generation.Interfaces
{
    public interface IProcGenUtility
    {
        int RecommendedEssentialScenes(Segment segment, RingData ringData);
        int RecommendedDiscoveries(Segment segment, RingData ringData);
        int RecommendedSpectacles(Segment segment, RingData ringData);
        int RecommendedDecorations(Segment segment, RingData ringData);
        SceneData GetValidEssential(Segment segment, RingData ringData);
        /// <summary>
        /// These three picks take the essential scenes already placed, so callers must have that
        /// list before choosing discoveries, spectacles or decorations.
        /// </summary>
        SceneData GetValidDiscovery(Segment segment, RingData ringData, List<SceneData> essentialScenesPlaced);
        SceneData GetValidSpectacle(Segment segment, RingData ringData, List<SceneData> essentialScenesPlaced);
        SceneData GetValidDecoration(Segment segment, RingData ringData, List<SceneData> essentialScenesPlaced);
        SegmentDimensions GetSegmentDimensions(Segment segment, RegionData region);
    }
}
