using UnityEngine;

namespace Galdelio.Assets.Code.Galdelio.Utilities
{
    /// <summary>
    /// Finds the sprites that story content names, in Resources, one folder per icon size.
    /// </summary>
    public static class ImageHelper
    {
        private const string ICON_ROOT = "PriderelIcons/";
        private const string DEATH_ROOT = "Images/Death/";
        private const string BLANK = "blank";

        /// <summary>
        /// Height in pixels of a Normal icon; taller artwork is offset by the excess.
        /// </summary>
        public const float DefaultIconSize = 130f;

        /// <summary>
        /// Height of the icon frame in an event preview.
        /// </summary>
        public const float EventPreviewIconSize = 100f;

        /// <summary>
        /// A missing or empty name gives the size's blank icon, so callers always get a sprite.
        /// </summary>
        public static Sprite GetIcon(string imageName, IconSize size)
        {
            var folder = ICON_ROOT + Folder(size);
            var sprite = string.IsNullOrEmpty(imageName) ? null : Resources.Load<Sprite>(folder + imageName);
            return sprite != null ? sprite : Resources.Load<Sprite>(folder + BLANK);
        }

        public static Sprite GetDeathIcon(string imageName)
        {
            return Resources.Load<Sprite>(DEATH_ROOT + imageName);
        }

        private static string Folder(IconSize size)
        {
            switch (size)
            {
                case IconSize.Small:
                    return "small/";
                case IconSize.Ambient:
                    return "ambient/";
                default:
                    return string.Empty;
            }
        }
    }
}
