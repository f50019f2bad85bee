using System;
using System.Collections.Generic;
using System.Linq;
using Galdelio.Assets.Code.Galdelio.Game.Procedural_Generation.Classes;
using Galdelio.Assets.Code.Galdelio.Game.Procedural_Generation.Enums;
using Galdelio.Assets.Code.Galdelio.Game.Procedural_Generation.Interfaces;
using Galdelio.Assets.Code.Galdelio.Utilities;
using UnityEngine;

namespace Galdelio.Assets.Code.Galdelio.Game.Procedural_Generation.Helpers
{
    /// <summary>
    /// This helper class provides utility functions regarding region calculations
    /// </summary>
    public static class RegionLocationHelper
    {
        /// <summary>
        /// Returns a position inside region of a given angle and length.
        /// </summary>
        /// <param name="pos">From which position we want to calculate the position</param>
        /// <param name="deg">Angle in which we want to calculate the region</param>
        /// <param name="length">Length of the position</param>
        /// <returns></returns>
        public static Vector3 GetPositionInRegion(Vector3 pos, float deg, float length)
        {
            //convert to radians and create vector with length and angle for player to be atafter taking off
            var rad = deg * Mathf.Deg2Rad;
            // The angle is measured from the positive x axis in the x-y plane, so 0 degrees gives
            // pos + (length, 0) and 90 gives pos + (0, length); z is left as in pos.
            var posInsideRegion = pos + new Vector3(Mathf.Cos(rad), Mathf.Sin(rad)) * length;

            return posInsideRegion;
        }

        /// <summary>
        /// Indicates whether a given position is within a region or not. The threshold value allows to include positions
        /// which are passed the boundaries of the region by as much as the threshold.A negative threshold shrinks the
        /// region by the threshold.
        /// </summary>
        /// <param name="pos">Position to check</param>
        /// <param name="region">Region to check against</param>
        /// <param name="threshold">Region boundary offset value</param>
        /// <returns></returns>
        public static bool IsWithinRegion(this Vector3 pos, RegionData region, int threshold = 0)
        {
            //gets the distance between the region postion and the players current position
            var distanceFromOrigin = Vector2.Distance(pos, region.Position);
            // Distance is taken in 2D, so z is ignored. A positive threshold shrinks the accepted
            // area: with radius 100 and threshold 10, a position 95 away is rejected. The
            // comparison is strict, so a point exactly on the boundary counts as outside.
            return distanceFromOrigin + threshold < region.Radius;
        }

        /// <summary>
        /// Returns the nearest region based on the given position.
        /// </summary>
        /// <param name="pos">The position.</param>
        /// <param name="regions">The regions.</param>
        /// <returns>
        /// The nearest region.
        /// </returns>
        public static RegionData FindNearestRegion(this Vector3 pos, IEnumerable<RegionData> regions)
        {
            // Ties keep input order because OrderBy is stable; an empty sequence yields null
            // through FirstOrDefault.
            var orderedRegions = regions.OrderBy(x => Vector2.Distance(pos, x.Position));
            return orderedRegions.FirstOrDefault();
        }

        /// <summary>
        /// Returns - based on the given position and region - which segment the position is in.
        /// </summary>
        /// <param name="pos">Position</param>
        /// <param name="region">Region</param>
        /// <returns>Returns the position on the scale of radius and length (-)</returns>
        public static SegmentPosition GetOccupiedSegment(this Vector3 pos, RegionData region)
        {
            // Core has no angular split, so it maps to the single Center segment without an angle
            // lookup.
            var ring = GetRing(pos, region);
            switch (ring)
            {
                //ring is core
                case RingPosition.Core:
                    return SegmentPosition.Center;
                case RingPosition.Inner:
                    return GetInnerSegment(pos, region);
                case RingPosition.Outer:
                    return GetOuterSegment(pos, region);
                default:
                    // Only reached if RingPosition gains a value not handled here.
                    throw new ArgumentOutOfRangeException();
            }
        }
        
        /// <summary>
        /// Samples eight points at threshold distance around pos, every 45 degrees, and collects
        /// the segments they fall in. The HashSet removes duplicates, so the result has between one
        /// and eight entries. Pos itself is not sampled, which only matters if threshold is zero.
        /// </summary>
        public static IEnumerable<SegmentPosition> GetOccupiedSegments(this Vector3 pos, RegionData region, int threshold)
        {
            var segments = new HashSet<SegmentPosition> { GetOccupiedSegment(pos, region) };
             
             // iterate through all eight main ordinal directions surrounding the centre of the port
             // add threshold-distance to the centre of the port, as well as the segment at that threshold-distance
             // to the segments list
             for(var i = 0; i < 8; i++)
             {
                 var deg           = 45 * i;
                 // With threshold 10 and i = 2, the sample point is pos + (0, 10).
                 var posPortCenter = pos + new Vector3(threshold * Mathf.Cos(deg * Mathf.Deg2Rad), threshold * Mathf.Sin(deg * Mathf.Deg2Rad));
                 segments.Add(GetOccupiedSegment(posPortCenter, region));
             }

             return segments;
        }

        /// <summary>
        /// Determines the Occupied Segment at a given position on an INNER ring for a given region.
        /// </summary>
        /// <param name="pos">Position</param>
        /// <param name="region">Region</param>
        /// <returns>Returns the position on the scale of radius and length (-)</returns>
        private static SegmentPosition GetInnerSegment(Vector3 pos, RegionData region)
        {
            var degrees        = GeometryHelper.CalculateAngleFromOrigin(pos, region.Position);
            //if inner ring then size is 120 degrees which leaves 3 segments for the inner ring
            var segmentSize = 120;
            
            // IsBetween is inclusive at both ends, so exactly 120 degrees returns InnerNorth and
            // never reaches the next check.
            if (degrees.IsBetween(0, segmentSize))
            {
                return SegmentPosition.InnerNorth;
            }

            if (degrees.IsBetween(segmentSize, segmentSize * 2))
            {
                return SegmentPosition.InnerSouth;
            }
            
            // Every angle above 240 falls here, so this relies on CalculateAngleFromOrigin
            // returning values in the 0 to 360 range.
            return SegmentPosition.InnerWest;
        }
        
        /// <summary>
        /// Determines the Occupied Segment at a given position on an OUTER ring for a given region.
        /// </summary>
        /// <param name="pos">Position</param>
        /// <param name="region">Region</param>
        /// <returns>Returns the position on the scale of radius and length (-)</returns>
        private static SegmentPosition GetOuterSegment(Vector3 pos, RegionData region)
        {
            var degrees        = GeometryHelper.CalculateAngleFromOrigin(pos, region.Position);
            //if outer ring then size is 72 degrees which leaves 5 segments for the outer ring
            var segmentSize = 72;
        
            // The ranges are inclusive, so a boundary angle such as 72 belongs to the earlier
            // segment.
            if (degrees.IsBetween(0, segmentSize))
            {
                return SegmentPosition.OuterNorthEast;
            }

            if (degrees.IsBetween(segmentSize, segmentSize * 2))
            {
                return SegmentPosition.OuterSouthEast;
            }
            
            if (degrees.IsBetween(segmentSize * 2, segmentSize * 3))
            {   
                return SegmentPosition.OuterSouthWest;   
            }

            if (degrees.IsBetween(segmentSize * 3, segmentSize * 4))
            {   
                return SegmentPosition.OuterWest;   
            }

            // This covers the fifth 72-degree slice, 288 to 360, plus any angle outside the
            // checked ranges.
            return SegmentPosition.OuterNorthWest;
        }
        
        /// <summary>
        /// Determines the Ring Position at a given position for a given region.
        /// </summary>
        /// <param name="pos">Position</param>
        /// <param name="region">Region</param>
        /// <returns>Returns the position on the scale of radius and length (-)</returns>
        private static RingPosition GetRing(Vector3 pos, RegionData region)
        {
            var length        = Vector2.Distance(pos, region.Position);
            // The core is one ring size wide and the inner ring spans one to three ring sizes.
            // With a ring size of 20, distance 15 is Core, 45 is Inner and 60 is Outer.
            var ringSize       = ProcGenUtility.RingSize(region.Radius);
            var innerRingEnd = ringSize * 3;
            
            if (length < ringSize)
            {
                return RingPosition.Core;
            }

            // There is no upper bound, so positions beyond the region radius still report Outer.
            if (length < innerRingEnd)
            {
                return RingPosition.Inner;
            }
            
            return RingPosition.Outer;
        }

        /// <summary>
        /// Indicates whether the given value falls within the inclusive range <paramref name="lower"/> and <paramref name="upper"/>
        /// </summary>
        /// <param name="value">Value to check</param>
        /// <param name="lower">Inclusive lower bound</param>
        /// <param name="upper">Inclusive upper bound</param>
        /// <returns></returns>
        private static bool IsBetween(this float value, float lower, float upper) => value >= lower && value <= upper;

        /// <summary>
        /// Test points are built around region.Position, in the region's angle and distance frame.
        /// Duplicates are not removed.
        /// </summary>
        public static List<SegmentPosition> GetNeighbours(Segment segment, RegionData region, IProcGenUtility procGenUtility)
        {
            var neighbours = new List<SegmentPosition>();

            //if is core segment then return the inners 
            if (segment.Position == SegmentPosition.Center)
            {
                neighbours.Add(SegmentPosition.InnerNorth);
                neighbours.Add(SegmentPosition.InnerSouth);
                neighbours.Add(SegmentPosition.InnerWest);
                return neighbours;
            }

            // RadiusStart and RadiusEnd are used as angles in degrees and LengthStart and
            // LengthEnd as distances, going by how they feed Quaternion.Euler and the vector
            // lengths below.
            var dim = procGenUtility.GetSegmentDimensions(segment, region);
            //Get start position neighbours
            //this calculates two test points just outside the radius range
            var quaStart = Quaternion.Euler(0, 0, (dim.RadiusStart - 1));
            // One degree before the start angle and one unit past the start length, this point
            // lands in the adjacent segment in the same ring.
            var offset1  = (Vector3) region.Position + quaStart * new Vector2((dim.LengthStart + 1), 0);
            //then for each test point, calculates which segment those points are in
            neighbours.Add(GetOccupiedSegment(offset1, region));
            //gets the end radius test points then the segment they are in and add it to the neighbours
            var quaEnd = Quaternion.Euler(0, 0, (dim.RadiusEnd + 1));
            // The same as the first test point, but one degree past the end angle, to find the
            // neighbour on the other side.
            var offset2  = (Vector3) region.Position + quaEnd * new Vector2((dim.LengthStart + 1), 0);
            // The ring is decided from a point just inside the segment's own angle, so the
            // boundary test points above do not affect it.
            neighbours.Add(GetOccupiedSegment(offset2, region));
            
            //Check if it is inner
            var isInner = GetRing((Vector3) region.Position + Quaternion.Euler(0, 0, (dim.RadiusStart + 1)) * new Vector2((dim.LengthStart + 1), 0), region) == RingPosition.Inner;

            //Get neighbours for inner ring segments
            if (isInner)
            {
                // Every inner segment borders the core, so Center is added without a test point.
                neighbours.Add(SegmentPosition.Center);
                // DeltaAngle takes the shortest signed difference, so the midpoint stays correct
                // across 0 and 360: a start of 340 and an end of 20 give a midpoint of 0, not 180.
                var quaAverage = Quaternion.Euler(0, 0, dim.RadiusStart + Mathf.DeltaAngle(dim.RadiusStart, dim.RadiusEnd) / 2);
                // Stepping one unit past the outer edge at the midpoint angle finds the outer
                // segment beside it.
                var offset3    = (Vector3) region.Position + quaAverage * new Vector2((dim.LengthEnd + 1), 0);
                
                neighbours.Add(GetOccupiedSegment(offset3, region));
            }
            //Get neighbours for outer ring segments
            else
            {
                var quaAverage = Quaternion.Euler(0, 0, dim.RadiusStart + Mathf.DeltaAngle(dim.RadiusStart, dim.RadiusEnd) / 2);
                // Stepping one unit inside the inner edge at the midpoint angle finds the inner
                // segment beside it.
                var offset3    = (Vector3) region.Position + quaAverage * new Vector2((dim.LengthStart - 1), 0);

                neighbours.Add(GetOccupiedSegment(offset3, region));
            }

            return neighbours;        
        }
    }
}
