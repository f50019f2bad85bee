/*
 * Names nine segments: Center plus inner and outer compass positions. The enum is Serializable and
 * members take values 0 to 8 in order, so reordering or inserting members changes stored values.
 */
using System;

namespace Galdelio.Assets.Code.Galdelio.Game.Procedural_Generation.Enums
{
    [Serializable]
    public enum SegmentPosition
    {
        Center,
        InnerNorth,
        InnerSouth,
        InnerWest,
        OuterNorthEast,
        OuterSouthEast,
        OuterSouthWest,
        OuterWest,
        OuterNorthWest
    }
}
