using Priderel.Core.QAssoc.Interfaces;

namespace Priderel.Core.QAssoc
{
    /// <summary>
    /// A bonus an equipped quality gives to another quality's effective level.
    /// </summary>
    public class QEnhancement : IQAssoc
    {
        public Quality AssociatedQuality { get; set; }
        public int Level { get; set; }
    }
}
