/*
 * Decides how many scenes of each kind (essentials, discoveries, spectacles, decorations) a
 * segment should receive, picks which scene to place, and maps a segment position to its ring band
 * and angular span. The four Recommended methods gather every segment in the same ring as the
 * given one, subtract what is already placed from the ring's quota, and spread the remainder over
 * unpopulated segments through GetProcNumber. The GetValid methods keep candidates that share a
 * tag with the essential scenes, drop ones already picked, and hand the rest to GetBestItem with a
 * unique-scene chance from GetChanceOfUnique. The discovery, spectacle and decoration pickers read
 * and append to the Temp lists on RingData, so successive calls for one ring build on earlier
 * picks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Galdelio.Assets.Code.Galdelio.Game.Procedural_Generation.Classes;
using Galdelio.Assets.Code.Galdelio.Game.Procedural_Generation.Enums;
using Galdelio.Assets.Code.Galdelio.Game.Procedural_Generation.Interfaces;
using Galdelio.Assets.Code.Galdelio.Utilities.Randomisation;
using UnityEngine;

namespace Galdelio.Assets.Code.Galdelio.Game.Procedural_Generation
{
    public partial class ProcGenUtility : IProcGenUtility
    {
        /// <summary>
        /// These counts match how many segment positions DetermineRing assigns to each ring: Center
        /// for the core, three Inner positions and five Outer positions.
        /// </summary>
        public const int CORE_SEGMENTS = 1;
        public const int INNER_SEGMENTS = 3;
        public const int OUTER_SEGMENTS = 5;

        /// <summary>
        /// Source of every roll and shuffle in GetBestItem.
        /// </summary>
        private readonly IRandomUtility _randomUtility;


        public ProcGenUtility(IRandomUtility randomUtility)
        {
            _randomUtility = randomUtility;
        }

        /// <summary>
        /// Unlike the other three Recommended methods, a segment counts as unpopulated here only
        /// when it holds no scenes at all, not when it is undiscovered. Example: quota 6, 2 already
        /// placed across the ring, 3 empty segments gives yetToPlace 4 and GetProcNumber(3, 4)
        /// returns round(1.33) = 1.
        /// </summary>
        public int RecommendedEssentialScenes(Segment segment, RingData ringData)
        {
            var neighbours = SegmentAndNeighbours(segment);

            var unpopulatedSegments = neighbours.Count(x => !x.GetAllScenes().Any());
            var alreadyPlaced = neighbours.Sum(x => x.Essentials.Count);

            var yetToPlace = ringData.EssentialLandmarks.Count - alreadyPlaced;

            return GetProcNumber(unpopulatedSegments, yetToPlace);
        }

        /// <summary>
        /// The list is the whole ring, so it includes the segment passed in, and every count and
        /// sum built from it covers that segment as well.
        /// </summary>
        private List<Segment> SegmentAndNeighbours(Segment segment)
        {
            var ringPosition = DetermineRing(segment.Position);
            return segment.ParentRegion.GetSegmentsForRing(ringPosition);
        }

        /// <summary>
        /// A segment counts as unpopulated while it is not Discovered, regardless of what scenes it
        /// already holds.
        /// </summary>
        public int RecommendedDiscoveries(Segment segment, RingData ringData)
        {
            var neighbours = SegmentAndNeighbours(segment);

            var unpopulatedSegments = neighbours.Count(x => !x.Discovered);
            var alreadyPlaced = neighbours.Sum(x => x.Discoveries.Count);

            var yetToPlace = ringData.Discoveries.Count - alreadyPlaced;

            return GetProcNumber(unpopulatedSegments, yetToPlace);
        }

        public int RecommendedSpectacles(Segment segment, RingData ringData)
        {
            var neighbours = SegmentAndNeighbours(segment);

            var unpopulatedSegments = neighbours.Count(x => !x.Discovered);
            var alreadyPlaced = neighbours.Sum(x => x.Spectacles.Count);

            var yetToPlace = ringData.Spectacles.Count - alreadyPlaced;

            return GetProcNumber(unpopulatedSegments, yetToPlace);
        }

        public int RecommendedDecorations(Segment segment, RingData ringData)
        {
            var neighbours = SegmentAndNeighbours(segment);

            var unpopulatedSegments = neighbours.Count(x => !x.Discovered);
            var alreadyPlaced = neighbours.Sum(x => x.Decorations.Count);

            var yetToPlace = ringData.Decorations.Count - alreadyPlaced;

            return GetProcNumber(unpopulatedSegments, yetToPlace);
        }

        /// <summary>
        /// Picks a landmark for the segment from the ring's essential list, preferring ones that
        /// share a tag with landmarks already placed in the ring.
        /// </summary>
        public SceneData GetValidEssential(Segment segment, RingData ringData)
        {
            // Gets all essential scenes currently placed within the ring in which the segment resides.
            var allRingEssentials = SegmentAndNeighbours(segment).SelectMany(x => x.Essentials);

            // A landmark counts as placed when some segment in the ring holds an essential with
            // the same Id. The query is lazy, so it is re-run each time it is enumerated below.
            var placedScenes = ringData.EssentialLandmarks
                .Where(x => allRingEssentials.Any(y => y.Id.Equals(x.Scene.Id)))
                .Select(x => x.Scene);

            var essentialSceneTags = placedScenes.SelectMany(x => GetTags(x.Tags)).ToArray();

            if (!essentialSceneTags.Any())
            {
                // With nothing placed yet, only landmarks tagged "generic" qualify, which makes
                // such a landmark the seed of the ring.
                essentialSceneTags = new[] { "generic" };
            }

            // This still includes already placed landmarks; they are removed on the next step.
            var validScenes = ringData.EssentialLandmarks
                .Where(x => HasTagMatch(essentialSceneTags, GetTags(x.Scene.Tags)))
                .Select(x => x.Scene).ToList();

            var newScenes = validScenes.Where(x => !placedScenes.Contains(x));

            var ringSegments = segment.ParentRegion.GetSegmentsForRing(DetermineRing(segment.Position));
            var segmentsYetToPlace = ringSegments.Count(x => !x.Discovered);

            // The division is integer and happens before the multiplication, so the per-segment
            // share is truncated first: 7 landmarks over 3 segments with 2 undiscovered gives 7 /
            // 3 = 2, times 2 = 4. The ring must contain at least one segment because its count is
            // the divisor.
            var essentialsToPlace = ringData.EssentialLandmarks.Count / ringSegments.Count * segmentsYetToPlace;
            var uniqueScenesToPlace = newScenes.Count(x => x.Rarity == ProcRarity.Unique);

            // Returns null when the rarity branch GetBestItem lands on has no candidate, for
            // example no common landmark left and the unique roll failed.
            return GetBestItem(newScenes, GetChanceOfUnique(uniqueScenesToPlace, essentialsToPlace));
        }

        /// <summary>
        /// Unlike essentials, the tags come from the caller's list of essential scenes, and
        /// candidates come from the discovery library rather than from the ring's placed list.
        /// </summary>
        public SceneData GetValidDiscovery(Segment segment, RingData ringData, List<SceneData> essentialScenesPlaced)
        {
            var allRingDiscoveries = ringData.Discoveries.Library.ScenesInLibrary;

            var portTags = essentialScenesPlaced.SelectMany(x => GetTags(x.Tags)).ToArray();

            if (!portTags.Any())
            {
                portTags = new[] { "generic" };
            }

            // Gets all library scenes whose tags match those of the essential scenes placed.
            var fromXML = allRingDiscoveries.Where(x => HasTagMatch(portTags, GetTags(x.Tags))).ToList();

            // Once the remembered picks are as many as the matching library scenes, the memory is
            // cut back to unique picks only, so common and rare scenes may repeat while unique
            // ones stay excluded for the ring.
            if (ringData.TempDiscoveries.Count >= fromXML.Count)
            {
                ringData.TempDiscoveries = new List<SceneData>(ringData.TempDiscoveries
                    .Where(x => x.Rarity == ProcRarity.Unique));
            }

            var newScenes = fromXML.Where(x => !ringData.TempDiscoveries.Contains(x));

            // A second reset for the case where every common scene has been used even though the
            // count test above did not fire; the candidate query is rebuilt against the trimmed
            // list.
            if (!newScenes.Any(x => x.Rarity == ProcRarity.Common))
            {
                ringData.TempDiscoveries = new List<SceneData>(ringData.TempDiscoveries
                    .Where(x => x.Rarity == ProcRarity.Unique));
                newScenes = fromXML.Where(x => !ringData.TempDiscoveries.Contains(x));
            }

            var ringSegments = segment.ParentRegion.GetSegmentsForRing(DetermineRing(segment.Position));
            var segmentsYetToPlace = ringSegments.Count(x => !x.Discovered);

            // Same truncating quota as for essentials: the ring's discovery count divided by its
            // segment count, times the undiscovered segments.
            var discoveriesToPlace = ringData.Discoveries.Count / segment.ParentRegion
                                         .GetSegmentsForRing(DetermineRing(segment.Position)).Count *
                                     segmentsYetToPlace;
            var uniqueScenesToPlace = newScenes.Count(x => x.Rarity == ProcRarity.Unique);

            var discovery = GetBestItem(newScenes, GetChanceOfUnique(uniqueScenesToPlace, discoveriesToPlace));

            // A pick is recorded only when there is one, and the list is what keeps later picks in
            // this ring from repeating it.
            if (discovery != null)
            {
                ringData.TempDiscoveries.Add(discovery);
            }
            return discovery;
        }

        /// <summary>
        /// Mirrors GetValidDiscovery step for step, with the spectacle library and TempSpectacles
        /// as the shared memory.
        /// </summary>
        public SceneData GetValidSpectacle(Segment segment, RingData ringData, List<SceneData> essentialScenesPlaced)
        {
            var allRingSpectacle = ringData.Spectacles.Library.ScenesInLibrary;

            var portTags = essentialScenesPlaced.SelectMany(x => GetTags(x.Tags)).ToArray();

            if (!portTags.Any())
            {
                portTags = new[] { "generic" };
            }

            // Gets all library scenes whose tags match those of the essential scenes placed.
            var fromXML = allRingSpectacle.Where(x => HasTagMatch(portTags, GetTags(x.Tags))).ToList();

            if (ringData.TempSpectacles.Count >= fromXML.Count)
            {
                ringData.TempSpectacles = new List<SceneData>(ringData.TempSpectacles
                    .Where(x => x.Rarity == ProcRarity.Unique));
            }

            var newScenes = fromXML.Where(x => !ringData.TempSpectacles.Contains(x));

            if (!newScenes.Any(x => x.Rarity == ProcRarity.Common))
            {
                ringData.TempSpectacles = new List<SceneData>(ringData.TempSpectacles
                    .Where(x => x.Rarity == ProcRarity.Unique));
                newScenes = fromXML.Where(x => !ringData.TempSpectacles.Contains(x));
            }

            var ringSegments = segment.ParentRegion.GetSegmentsForRing(DetermineRing(segment.Position));
            var segmentsYetToPlace = ringSegments.Count(x => !x.Discovered);

            var spectaclesToPlace = ringData.Spectacles.Count / segment.ParentRegion
                                        .GetSegmentsForRing(DetermineRing(segment.Position)).Count *
                                    segmentsYetToPlace;
            var uniqueScenesToPlace = newScenes.Count(x => x.Rarity == ProcRarity.Unique);

            var spectacle = GetBestItem(newScenes, GetChanceOfUnique(uniqueScenesToPlace, spectaclesToPlace));

            // Only an actual pick is remembered, so a null result leaves TempSpectacles unchanged.
            if (spectacle != null)
            {
                ringData.TempSpectacles.Add(spectacle);
            }
            return spectacle;

        }

        /// <summary>
        /// Mirrors GetValidDiscovery step for step, with the decoration library and TempDecorations
        /// as the shared memory.
        /// </summary>
        public SceneData GetValidDecoration(Segment segment, RingData ringData, List<SceneData> essentialScenesPlaced)
        {
            var allRingDecoration = ringData.Decorations.Library.ScenesInLibrary;

            var portTags = essentialScenesPlaced.SelectMany(x => GetTags(x.Tags)).ToArray();

            if (!portTags.Any())
            {
                portTags = new[] { "generic" };
            }

            // Gets all library scenes whose tags match those of the essential scenes placed.
            var fromXML = allRingDecoration.Where(x => HasTagMatch(portTags, GetTags(x.Tags))).ToList();

            if (ringData.TempDecorations.Count >= fromXML.Count)
            {
                ringData.TempDecorations = new List<SceneData>(ringData.TempDecorations
                    .Where(x => x.Rarity == ProcRarity.Unique));
            }

            var newScenes = fromXML.Where(x => !ringData.TempDecorations.Contains(x));

            if (!newScenes.Any(x => x.Rarity == ProcRarity.Common))
            {
                ringData.TempDecorations = new List<SceneData>(ringData.TempDecorations
                    .Where(x => x.Rarity == ProcRarity.Unique));
                newScenes = fromXML.Where(x => !ringData.TempDecorations.Contains(x));
            }

            var ringSegments = segment.ParentRegion.GetSegmentsForRing(DetermineRing(segment.Position));
            var segmentsYetToPlace = ringSegments.Count(x => !x.Discovered);

            var decorationsToPlace = ringData.Decorations.Count / segment.ParentRegion
                                         .GetSegmentsForRing(DetermineRing(segment.Position)).Count *
                                     segmentsYetToPlace;
            var uniqueScenesToPlace = newScenes.Count(x => x.Rarity == ProcRarity.Unique);

            var decoration = GetBestItem(newScenes, GetChanceOfUnique(uniqueScenesToPlace, decorationsToPlace));

            if (decoration != null)
            {
                ringData.TempDecorations.Add(decoration);
            }
            return decoration;
        }

        /// <summary>
        /// Tries rarities in a fixed order: unique on a roll within chanceOfUnique, then rare on a
        /// roll of 90 or more, then common. Each tier rolls only if it has a candidate, and a
        /// failed roll falls through to the next tier. The result is null when the common tier is
        /// reached and has no candidate.
        /// </summary>
        private SceneData GetBestItem(IEnumerable<SceneData> items, int chanceOfUnique)
        {
            var unique = items.Where(x => x.Rarity == ProcRarity.Unique);

            // If at least one unique scene is valid.
            if (unique.Any())
            {
                // Roll against the chance of placing a unique item.
                var determination = _randomUtility.WithinRange(1, 100);

                // A chance of 100 takes a unique scene on every roll; the floor of 20 from
                // GetChanceOfUnique means a present unique is tried on rolls of 20 or less at
                // minimum.
                if (determination <= chanceOfUnique)
                {
                    return _randomUtility.OrderByRandom(unique).FirstOrDefault();
                }
            }

            var rare = items.Where(x => x.Rarity == ProcRarity.Rare);

            // If at least one rare scene is valid.
            if (rare.Any())
            {
                // Arbitrary small chance to place a rare scene.
                var determination = _randomUtility.WithinRange(1, 100);

                // Rare scenes ignore the slot counts and use this fixed threshold instead.
                if (determination >= 90)
                {
                    return _randomUtility.OrderByRandom(rare).FirstOrDefault();
                }
            }

            // Else we receive a commonly defined scene.
            return _randomUtility.OrderByRandom(items.Where(x => x.Rarity == ProcRarity.Common)).FirstOrDefault();
        }

        /// <summary>
        /// The share of remaining slots that unique candidates would fill, as a percentage kept
        /// between 20 and 100.
        /// </summary>
        private int GetChanceOfUnique(int uniquesToPlace, int slotsRemaining)
        {
            // Also covers zero or negative slots, since the unique count is never negative, so the
            // division below always has a positive divisor. Example: 2 uniques with 0 slots
            // returns 100.
            if (uniquesToPlace >= slotsRemaining)
            {
                return 100;
            }

            // Examples: 1 unique over 4 slots gives 25; 1 over 10 gives 10, which is raised to 20.
            return Mathf.Clamp(uniquesToPlace * 100 / slotsRemaining, 20, 100);
        }

        /// <summary>
        /// True when the scene shares a tag with the wanted ones.
        /// </summary>
        private static bool HasTagMatch(string[] wanted, string[] tags)
        {
            // Comparison is the default ordinal string match, which is case-sensitive; candidate
            // tags are lowercased by GetTags and the "generic" fallback is already lowercase, but
            // tags from the wanted side come through GetTags too.
            return wanted.Intersect(tags).Any();
        }

        /// <summary>
        /// Removes all whitespace, including inside a tag, then lowercases and splits on commas: "
        /// Forest, Old Ruins" becomes ["forest", "oldruins"].
        /// </summary>
        private static string[] GetTags(string tagString)
        {
            tagString = Regex.Replace(tagString, @"\s+", string.Empty);
            return tagString.ToLower().Split(',');
        }

        /// <summary>
        /// Shares what is left of a quota over the unpopulated segments of a ring, as a count for
        /// one segment.
        /// </summary>
        private int GetProcNumber(int unpopulatedSegments, int yetToPlace)
        {
            // Already at or over quota, so nothing more is asked for.
            if (yetToPlace <= 0)
            {
                return 0;
            }

            // With one or no unpopulated segments left, that segment takes the whole remainder.
            if (unpopulatedSegments <= 1)
            {
                return yetToPlace;
            }


            // Mathf.RoundToInt rounds halves to the even number, so 5 over 2 gives 2, while 7 over
            // 2 gives 4.
            var perSegment = Mathf.RoundToInt((float)yetToPlace / unpopulatedSegments);

            // At least one per segment while anything is left, so 1 over 3 (0.33, rounding to 0)
            // still returns 1.
            return perSegment > 1 ? perSegment : 1;
        }

        /// <summary>
        /// LengthStart and LengthEnd bound a distance band measured in ring-size units from the
        /// centre; RadiusStart and RadiusEnd bound an angular span in degrees. Example: region
        /// radius 100 gives ring size 20, so the core covers 0 to 20, the inner ring 20 to 60 and
        /// the outer ring 60 to 100.
        /// </summary>
        public SegmentDimensions GetSegmentDimensions(Segment segment, RegionData region)
        {
            var dimensions = new SegmentDimensions();
            var segmentRingSize = RingSize(region.Radius);

            switch (DetermineRing(segment.Position))
            {
                case RingPosition.Core:
                    dimensions.LengthStart = 0;
                    dimensions.LengthEnd = segmentRingSize;
                    dimensions.RadiusStart = 0;
                    dimensions.RadiusEnd = 360;
                    break;
                case RingPosition.Inner:
                    dimensions.LengthStart = segmentRingSize;
                    dimensions.LengthEnd = segmentRingSize * 3;

                    // Three inner segments of 120 degrees fill the full 360: North 0 to 120, South
                    // 120 to 240, West 240 to 360.
                    const int innerValues = 120;

                    switch (segment.Position)
                    {
                        case SegmentPosition.InnerNorth:
                            dimensions.RadiusStart = 0;
                            dimensions.RadiusEnd = innerValues;
                            break;
                        case SegmentPosition.InnerSouth:
                            dimensions.RadiusStart = innerValues;
                            dimensions.RadiusEnd = innerValues * 2;
                            break;
                        case SegmentPosition.InnerWest:
                            dimensions.RadiusStart = innerValues * 2;
                            dimensions.RadiusEnd = innerValues * 3;
                            break;
                    }

                    break;
                case RingPosition.Outer:
                    dimensions.LengthStart = segmentRingSize * 3;
                    dimensions.LengthEnd = segmentRingSize * 5;

                    // Five outer segments of 72 degrees fill the full 360, starting with NorthEast
                    // at 0 and ending with NorthWest at 288 to 360.
                    const int outerValues = 72;

                    switch (segment.Position)
                    {
                        case SegmentPosition.OuterNorthEast:
                            dimensions.RadiusStart = 0;
                            dimensions.RadiusEnd = outerValues;
                            break;
                        case SegmentPosition.OuterSouthEast:
                            dimensions.RadiusStart = outerValues;
                            dimensions.RadiusEnd = outerValues * 2;
                            break;
                        case SegmentPosition.OuterSouthWest:
                            dimensions.RadiusStart = outerValues * 2;
                            dimensions.RadiusEnd = outerValues * 3;
                            break;
                        case SegmentPosition.OuterWest:
                            dimensions.RadiusStart = outerValues * 3;
                            dimensions.RadiusEnd = outerValues * 4;
                            break;
                        case SegmentPosition.OuterNorthWest:
                            dimensions.RadiusStart = outerValues * 4;
                            dimensions.RadiusEnd = outerValues * 5;
                            break;
                    }

                    break;
            }

            return dimensions;
        }

        /// <summary>
        /// The radius is split into five equal units, one for the core and two each for the inner
        /// and outer rings. Integer division drops any remainder: radius 103 gives 20, so the outer
        /// band ends at 100.
        /// </summary>
        public static int RingSize(int radius)
        {
            return radius / 5;
        }

        /// <summary>
        /// Any SegmentPosition not listed throws, so a new position has to be added here before
        /// RecommendedX, GetValidX or GetSegmentDimensions can handle a segment using it.
        /// </summary>
        public static RingPosition DetermineRing(SegmentPosition segPosition)
        {
            switch (segPosition)
            {
                case SegmentPosition.Center:
                    return RingPosition.Core;
                case SegmentPosition.InnerNorth:
                    return RingPosition.Inner;
                case SegmentPosition.InnerSouth:
                    return RingPosition.Inner;
                case SegmentPosition.InnerWest:
                    return RingPosition.Inner;
                case SegmentPosition.OuterNorthEast:
                    return RingPosition.Outer;
                case SegmentPosition.OuterSouthEast:
                    return RingPosition.Outer;
                case SegmentPosition.OuterSouthWest:
                    return RingPosition.Outer;
                case SegmentPosition.OuterWest:
                    return RingPosition.Outer;
                case SegmentPosition.OuterNorthWest:
                    return RingPosition.Outer;
                default:
                    throw new ArgumentOutOfRangeException(nameof(segPosition), segPosition, null);
            }
        }
    }
}
