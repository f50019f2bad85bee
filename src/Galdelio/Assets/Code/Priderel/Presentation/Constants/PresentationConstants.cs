namespace Galdelio.Assets.Code.Priderel.Presentation.Constants
{
    public static class PresentationConstants
    {
        /// <summary>
        /// Group of a quality with no tag. Lower-case, because the UI compares it with the
        /// lower-cased group.
        /// </summary>
        public const string DEFAULT_QUALITY_GROUP_TAG = "misc";
    }
}
