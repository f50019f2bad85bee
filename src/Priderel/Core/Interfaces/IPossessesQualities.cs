/*
 * The quality queries that requirement checks such as OpenFor make of a holder.
 */
namespace Priderel.Core.Interfaces
{
    public interface IPossessesQualities
    {
        int GetEffectiveQualityLevel(Quality quality);
        bool HasQualityAtAll(Quality quality);
    }
}
