namespace Priderel.Presentation.PresentationData
{
    /// <summary>
    /// Whether clicking a possession opens its use storylet.
    /// </summary>
    public enum ItemUseStatus
    {
        NotUsable,
        Usable
    }
}
