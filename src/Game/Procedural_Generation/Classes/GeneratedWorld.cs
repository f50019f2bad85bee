/*
 * Saved state of the generated world: the list of regions plus the region and segment the
 * character is in. UpdateCharacterPosition records a segment's region Id and position, and the
 * lookups read those two values back. A segment lookup therefore needs a matching region and
 * segment position set first. GetRegionById also overwrites CurrentRegionId, so fetching a saved
 * segment moves the current region too.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Galdelio.Assets.Code.Galdelio.Game.Config;
using Galdelio.Assets.Code.Galdelio.Game.Procedural_Generation.Enums;
using UnityEngine;

namespace Galdelio.Assets.Code.Galdelio.Game.Procedural_Generation.Classes
{
    [Serializable]
    public class GeneratedWorld
    {
        public List<Region> Regions;

        public string CurrentRegionId;

        public string CurrentPortId;

        public string LocationName;

        public SegmentPosition CurrentSegmentPosition;

        public GeneratedWorld()
        {
            // Starting with an empty list lets AddRegion work on a fresh world.
            Regions = new List<Region>();
        }

        public bool AreClockwise(Vector2 v1, Vector2 v2)
        {
            // This is the negated 2D cross product, true when v2 lies clockwise of v1. For v1
            // (1,0) and v2 (0,-1): 1 > 0, so true.
            return (-v1.x * v2.y + v1.y * v2.x) > 0;
        }

        public bool IsWithinRadius(Vector2 v, int radius)
        {
            // Compares squared length with radius squared, inclusive. For (3,4) and radius 5: 25
            // <= 25, so true.
            return ((v.x * v.x) + (v.y * v.y)) <= Math.Pow(radius, 2);
        }

        public Region AddRegion(RegionData region, IConfiguration configuration)
        {
            var r = new Region(region, configuration);
            Regions.Add(r);
            return r;
        }

        public bool IsInsideSector(Vector2 point, Vector2 center, Vector2 sectorStart, Vector2 sectorEnd, int radius)
        {
            Vector2 relPoint = point - center;
            // Accepts points that are counterclockwise of (or on) sectorStart, clockwise of
            // sectorEnd, and within radius of center.
            return !AreClockwise(sectorStart, relPoint) &&
                   AreClockwise(sectorEnd, relPoint) &&
                   IsWithinRadius(relPoint, radius);
        }

        public void UpdateCharacterPosition(Segment segment)
        {
            CurrentRegionId = segment.ParentRegion.Id;
            CurrentSegmentPosition = segment.Position;
            // Marks the segment as discovered as soon as the character enters it.
            segment.Discovered = true;
        }

        public Region GetCurrentRegion()
        {
            try
            {
                // Returns null when no Id matches. The catch only rewraps exceptions thrown while
                // searching, such as a region with a null Id.
                return Regions.FirstOrDefault(x=> x.Id.Equals(CurrentRegionId));
            }
            catch (Exception)
            {
                throw new Exception("Could not find the corresponding region!");
            }
        }

        private Region GetRegionById(string id)
        {
            CurrentRegionId = id;
            return GetCurrentRegion();
        }

        public Segment GetCurrentSegment()
        {
            var region = GetCurrentRegion();

            // The dictionary indexer throws if CurrentSegmentPosition is not a key of the region.
            return region.Segments[CurrentSegmentPosition];
        }

        public Segment GetCharactersSavedSegment(string regionId, SegmentPosition charSegment)
        {
            var region = GetRegionById(regionId);

            return region.Segments[charSegment];
        }
    }
}
