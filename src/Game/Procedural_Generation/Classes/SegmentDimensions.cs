/*
 * Holds start and end integers for a radius and a length, with no behaviour of its own.
 */
namespace Galdelio.Assets.Code.Galdelio.Game.Procedural_Generation.Classes
{
    public class SegmentDimensions
    {
        public int RadiusStart;

        public int RadiusEnd;

        public int LengthStart;

        public int LengthEnd;
    }
}
