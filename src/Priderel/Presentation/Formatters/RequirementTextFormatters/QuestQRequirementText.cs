/*
 * Builds bracket-tagged markup describing a quest's quality requirement, using one quality for
 * both the name and the level descriptions. DesribeMinAndMax keeps descriptions whose start level
 * lies in min..max inclusive, sorted by start level. It returns a one-line "you have / do not
 * have" sentence when none match, otherwise an "is:" list that marks the item matching the current
 * level. DescribeMax uses 0 as the lower bound, and DescribeMin uses the highest start level as
 * the upper bound.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Priderel.Core.ExtensionMethods;
using Priderel.Presentation.ExtensionMethods;

namespace Priderel.Presentation.Formatters.RequirementTextFormatters
{
    public static class QuestQRequirementText
    {
        public static string DesribeMinAndMax(Core.Quality quality, int min, int max, int currentLevel)
        {
            var levelDescriptions =
                GetLevelDescriptionsForRange(quality.GetLevelDescriptions(), min, max);

            var description = new StringBuilder();

            if (!levelDescriptions.Any())
            {
                // With nothing in range, a max of 0 reads as not having the quality; e.g.
                // DescribeMax with max 0 and no level starting at 0 gives "do not have".
                description.Append(max == 0 ? "Unlocked when you do not have " : "Unlocked when you have ");
                description.Append("[q-name]");
                description.Append(quality.RemoveTrailingColon());
                description.Append("[/q-name]");
                return description.ToString();
            }

            description.Append("Unlocked when ");
            description.Append("[q-name]");
            description.Append(quality.RemoveTrailingColon());
            description.Append("[/q-name]");
            var currentDescription = quality.GetDescriptionForLevel(currentLevel);

            description.Append(" is:");
            description.Append("[list]");
            foreach (var levelDescription in levelDescriptions)
            {
                // Items are matched by description text, so levels that share the current level's
                // text are all marked current.
                description.Append(levelDescription.Description == currentDescription ? "[listitem-current]" : "[listitem]");
                description.Append(levelDescription.Description.RemoveQuestTokens());
                description.Append("[/listitem]");
            }
            description.Append("[/list]");
            return description.ToString();
        
        }

        public static string DescribeMax(Core.Quality quality, int max, int currentLevel)
        {
            return DesribeMinAndMax(quality, 0, max, currentLevel);
        }

        public static string DescribeMin(Core.Quality quality, int min, int currentLevel)
        {
            var levelDescriptions =
                quality.GetLevelDescriptions().OrderBy(x => x.DescriptionStartsAt).ToArray();

            var max = min;

            // With no descriptions, max stays equal to min and the range matches nothing, giving
            // the short sentence.
            if (levelDescriptions.Any())
                max = levelDescriptions.Last().DescriptionStartsAt;

            return DesribeMinAndMax(quality, min, max, currentLevel);
        }

        private static string RemoveQuestTokens(this string text)
        {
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
