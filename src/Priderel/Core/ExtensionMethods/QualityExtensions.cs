/*
 * Strips one trailing colon from a quality's name ("Hull:" becomes "Hull"); a null name gives an
 * empty string.
 */
namespace Priderel.Core.ExtensionMethods
{
    public static class QualityExtensions
    {
        public static string RemoveTrailingColon(this Quality quality)
        {
            var name = quality.Name ?? string.Empty;
            return name.EndsWith(":") ? name.Substring(0, name.Length - 1) : name;
        }
    }
}
