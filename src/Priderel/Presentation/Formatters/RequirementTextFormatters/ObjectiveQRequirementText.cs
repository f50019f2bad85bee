/*
 * Builds bracket-tagged markup describing an objective's quality requirement. The quality's name
 * comes from questQuality, and the level descriptions come from quality. DesribeMinAndMax keeps
 * the descriptions whose start level lies in min..max inclusive, sorted by start level. With none
 * it returns a one-line "Unlocked with/without" sentence; otherwise it lists them and marks the
 * one matching the current level. DescribeMax and DescribeMin fill in the missing bound with 0 or
 * the highest start level.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Priderel.Core.ExtensionMethods;
using Priderel.Presentation.ExtensionMethods;

namespace Priderel.Presentation.Formatters.RequirementTextFormatters
{
    public static class ObjectiveQRequirementText
    {
        public static string DesribeMinAndMax(Core.Quality quality, Core.Quality questQuality, int min, int max, int currentLevel)
        {
            var levelDescriptions =
                GetLevelDescriptionsForRange(quality.GetLevelDescriptions(), min, max);

            var description = new StringBuilder();

            if (!levelDescriptions.Any())
            {
                // With nothing in range, a max of 0 reads as needing the quality absent; e.g. min
                // 0 and max 0 with no level starting at 0 gives "Unlocked without".
                description.Append(max == 0 ? "Unlocked without " : "Unlocked with ");
                description.Append("[q-name]");
                description.Append(questQuality.RemoveTrailingColon());
                description.Append("[/q-name]");
                return description.ToString();
            }
            
            description.Append("Unlocked with ");
            description.Append("[q-name]");
            description.Append(questQuality.RemoveTrailingColon());
            description.Append("[/q-name]");
            var currentDescription = quality.GetDescriptionForLevel(currentLevel);

            
            description.Append(":");
            description.Append("[list]");
            foreach (var levelDescription in levelDescriptions)
            {
                // The current item is matched by description text, so every level sharing the
                // current level's text is marked.
                description.Append(levelDescription.Description == currentDescription ? "[listitem-current]" : "[listitem]");
                description.Append(levelDescription.Description.RemoveQuestTokens());
                description.Append("[/listitem]");
            }
            description.Append("[/list]");
            return description.ToString();
        
        }

        public static string DescribeMax(Core.Quality quality, Core.Quality questQuality, int max, int currentLevel)
        {
            return DesribeMinAndMax(quality, questQuality, 0, max, currentLevel);
        }

        public static string DescribeMin(Core.Quality quality, Core.Quality questQuality, int min, int currentLevel)
        {
            var levelDescriptions =
                quality.GetLevelDescriptions().OrderBy(x => x.DescriptionStartsAt).ToArray();

            var max = min;

            // The highest start level becomes the bound, so every description at or above min is
            // listed; e.g. min 3 with starts 1, 3 and 5 gives max 5 and lists 3 and 5. With no
            // descriptions, max equals min.
            if (levelDescriptions.Any())
                max = levelDescriptions.Last().DescriptionStartsAt;

            return DesribeMinAndMax(quality, questQuality, min, max, currentLevel);
        }

        private static string RemoveQuestTokens(this string text)
        {
            // Strips the completion token so it never shows in the listed text.
            return text.Replace(QuestTokenExtensions.COMPLETE_TOKEN, string.Empty);
        }

        private static QualityLevelDescription[] GetLevelDescriptionsForRange(IEnumerable<QualityLevelDescription> levelDescriptions, int startsAt, int endsAt)
        {
            return levelDescriptions
                .Where(y => y.DescriptionStartsAt >= startsAt && y.DescriptionStartsAt <= endsAt)
                .OrderBy(x => x.DescriptionStartsAt)
                .ToArray();
        }
    
    }
}
