/*
 * Fills text tokens from a character. "[name]" is replaced by plain string substitution. A regex
 * callback resolves each quality token by looking the quality up by name in the repository, then
 * returning either its effective level or its description for that level.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Priderel.Core;
using Priderel.Core.DataInterfaces;

namespace Galdelio.Assets.Code.Galdelio.Game.Formatters
{
    /// <summary>
    /// "[name]" becomes the character's name, "[q:Quality Name]" the character's effective level
    /// of that quality and "[qld:Quality Name]" its level description. Unknown qualities read as
    /// level 0.
    /// </summary>
    public class DynamicTokenReplacement : IDynamicTokenReplacement
    {
        /// <summary>
        /// Group 1 is the token kind, q or qld; group 2 is everything up to the next closing
        /// bracket.
        /// </summary>
        private static readonly Regex QualityToken = new Regex(@"\[(q|qld):([^\]]+)\]");

        private readonly IQualityRepository _qualityRepository;

        public DynamicTokenReplacement(IQualityRepository qualityRepository)
        {
            _qualityRepository = qualityRepository;
        }

        public string ReplaceDynamicTokens(string text, Character character)
        {
            if (string.IsNullOrEmpty(text) || character == null)
            {
                // Null text becomes an empty string; with no character the text comes back with
                // its tokens still in place.
                return text ?? string.Empty;
            }

            text = text.Replace("[name]", character.Name);
            return QualityToken.Replace(text, match =>
            {
                // Trimmed, so "[q: Hull ]" finds the quality named "Hull".
                var name = match.Groups[2].Value.Trim();
                // An exact name match over every quality, repeated for each token; the first match
                // wins.
                var quality = _qualityRepository.GetAll().FirstOrDefault(x => x.Name == name);
                // Effective level, so equipped enhancements count: level 3 plus a +2 equipped
                // enhancement gives "5".
                var level = quality == null ? 0 : character.GetEffectiveQualityLevel(quality);
                if (match.Groups[1].Value == "q")
                {
                    return level.ToString();
                }
                // For qld, an unknown quality gives an empty string rather than a description.
                return quality == null ? string.Empty : quality.GetDescriptionForLevel(level);
            });
        }
    }
}
