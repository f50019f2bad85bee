/*
 * Generates a new world or a single region. For segments it generates, lays out and unloads them,
 * reporting the loaded ones by SegmentPosition. ValidateWorldData checks a GeneratedWorld.
 */
using System.Collections.Generic;
using Galdelio.Assets.Code.Galdelio.Game.Procedural_Generation.Classes;
using Galdelio.Assets.Code.Galdelio.Game.Procedural_Generation.Enums;

namespace Galdelio.Assets.Code.Galdelio.Game.Procedural_Generation.Interfaces
{
    public interface IWorldGenerator
    {
        void GenerateRegion(Region region);
        void GenerateSegment(Segment segment);
        void LayoutSegment(Segment segment);
        void UnloadSegment(Segment segment);
        IEnumerable<SegmentPosition> LoadedSegments { get; }
        GeneratedWorld GenerateNewWorld();
        void ValidateWorldData(GeneratedWorld world);
    }
}
