namespace Priderel.Core.QAssoc.Interfaces
{
    /// <summary>
    /// Anything tied to one quality.
    /// </summary>
    public interface IQAssoc
    {
        Quality AssociatedQuality { get; set; }
    }
}
