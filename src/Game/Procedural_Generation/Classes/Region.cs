/*
 * Runtime state of one region. Construction creates nine segments keyed by SegmentPosition, each
 * pointing back at this region. It also builds a square fog grid sized from the region radius and
 * copies BaseExperience from the RegionData. GetSegmentsForRing groups the segments as one core,
 * three inner and five outer.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Galdelio.Assets.Code.Galdelio.Game.Config;
using Galdelio.Assets.Code.Galdelio.Game.Procedural_Generation.Enums;

namespace Galdelio.Assets.Code.Galdelio.Game.Procedural_Generation.Classes
{
    [Serializable]
    public class Region
    {
        public string Id;

        public Dictionary<SegmentPosition, Segment> Segments;

        public List<bool> FogBools;

        public int FogTiles;

        /// <summary>
        /// Left out of JSON output, so a region read back from JSON carries no Experience unless it
        /// is set again.
        /// </summary>
        [JsonIgnore]
        public int Experience;

        public Region()
        {
        }

        public Region(RegionData region, IConfiguration configuration)
        {
            Id = region.Id;
            Segments = new Dictionary<SegmentPosition, Segment>
            {
                {SegmentPosition.Center, new Segment(this, SegmentPosition.Center)},
                {SegmentPosition.InnerNorth, new Segment(this, SegmentPosition.InnerNorth)},
                {SegmentPosition.InnerSouth, new Segment(this, SegmentPosition.InnerSouth)},
                {SegmentPosition.InnerWest, new Segment(this, SegmentPosition.InnerWest)},
                {SegmentPosition.OuterNorthEast, new Segment(this, SegmentPosition.OuterNorthEast)},
                {SegmentPosition.OuterSouthEast, new Segment(this, SegmentPosition.OuterSouthEast)},
                {SegmentPosition.OuterSouthWest, new Segment(this, SegmentPosition.OuterSouthWest)},
                {SegmentPosition.OuterWest, new Segment(this, SegmentPosition.OuterWest)},
                {SegmentPosition.OuterNorthWest, new Segment(this, SegmentPosition.OuterNorthWest)},
            };
            //set the size of the fog to the radius of the mask
            FogTiles = (int)(region.Radius * 2f / configuration.FogMaskTileWidth);
            // The argument is only a capacity. The list starts empty and the loops below add every
            // entry.
            FogBools = new List<bool>(FogTiles*FogTiles);

            // Rows are added in y order and each row x by x, so the flag for tile (x, y) sits at
            // index y * FogTiles + x. For example, a radius of 15000 with a tile width of 300
            // gives 100 tiles per side and 10000 flags.
            for (var y = 0; y < FogTiles; y++)
            {
                for (var x = 0; x < FogTiles; x++)
                {
                    // These are integer offsets from the grid centre. With 100 tiles the centre is
                    // 50, so tile (0,0) has squared distance 5000 against a squared half-width of
                    // 2500.
                    int xDist = x - (FogTiles/2);
                    int yDist = y - (FogTiles / 2);

                    if (((xDist * xDist) + (yDist * yDist)) > ((FogTiles / 2) * (FogTiles / 2)))
                    {
                        FogBools.Add(true);
                    }
                    else
                    {
                        FogBools.Add(true);
                    }
                }
            }
            Experience = region.BaseExperience;
        }

        /// <summary>
        /// Returns a new list on each call. A ring value not listed here yields an empty list.
        /// </summary>
        public List<Segment> GetSegmentsForRing(RingPosition ringPos)
        {
            var result = new List<Segment>();

            switch (ringPos)
            {
                case RingPosition.Core:
                    result.Add(Segments[SegmentPosition.Center]);
                    break;
                case RingPosition.Inner:
                    result.Add(Segments[SegmentPosition.InnerNorth]);
                    result.Add(Segments[SegmentPosition.InnerSouth]);
                    result.Add(Segments[SegmentPosition.InnerWest]);
                    break;
                case RingPosition.Outer:
                    result.Add(Segments[SegmentPosition.OuterNorthEast]);
                    result.Add(Segments[SegmentPosition.OuterSouthEast]);
                    result.Add(Segments[SegmentPosition.OuterSouthWest]);
                    result.Add(Segments[SegmentPosition.OuterWest]);
                    result.Add(Segments[SegmentPosition.OuterNorthWest]);
                    break;
            }

            return result;
        }
    }
}
