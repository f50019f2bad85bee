using Priderel.Core.QAssoc.Interfaces;
using Priderel.Core.Result;

namespace Priderel.Core.QAssoc
{
    /// <summary>
    /// An outcome's change to a quality: add Level, or set it to Level when SetTo.
    /// </summary>
    public class EventQEffect : IQAssoc
    {
        public Quality AssociatedQuality { get; set; }
        public int Level { get; set; }
        public bool SetTo { get; set; }

        public QualityChangeMessage ApplyTo(Character character)
        {
            if (AssociatedQuality == null)
            {
                return null;
            }
            var current = character.GetQualityLevel(AssociatedQuality);
            return character.ChangeQualityLevel(AssociatedQuality, SetTo ? Level : (long)current + Level);
        }
    }
}
