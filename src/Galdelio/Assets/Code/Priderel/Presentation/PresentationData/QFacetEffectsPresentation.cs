namespace Galdelio.Assets.Code.Priderel.Presentation.PresentationData
{
    /// <summary>
    /// One quality effect of a facet event. EffectLevel is the change, or the target level when
    /// SetTo is true; the facet screen sums it across base and twist effects.
    /// </summary>
    public class QFacetEffectsPresentation
    {
        public int QualityId { get; set; }
        public string QualityName { get; set; }
        public string Tag { get; set; }
        public int EffectLevel { get; set; }
        public bool SetTo { get; set; }
        public string Tooltip { get; set; }
        public string ImageName { get; set; }
    }
}
