namespace Priderel.Presentation
{
    /// <summary>
    /// The text a quality shows from a level upwards, until the next description starts.
    /// </summary>
    public class QualityLevelDescription
    {
        public int DescriptionStartsAt { get; set; }
        public string Description { get; set; }
    }
}
