namespace Priderel.Presentation.Enums
{
    /// <summary>
    /// How a quality is drawn: a round status, a counted square thing, or not at all.
    /// </summary>
    public enum QualityAppearance
    {
        Hidden,
        Status,
        Thing
    }
}
