/*
 * Turns engine data into display text and presentation objects for the game's UI. Text passes
 * through two token stages. First, ReplaceAllTokens or ReplaceSimpleTokens expands content tokens:
 * dynamic ones from the injected replacer, then fixed bold, italic and line-break tags. Then
 * ReplaceFormattingTokens converts list and quality-name markup to rich text and strips quest
 * tokens. FormatResult is the entry point for result messages: it picks a presentation type from
 * the message's interface and fills it through the describe methods below.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Galdelio.Assets.Code.Galdelio.Game.Formatters;
using Priderel.Core;
using Priderel.Core.DataInterfaces;
using Priderel.Core.ExtensionMethods;
using Priderel.Core.Interfaces;
using Priderel.Core.QAssoc;
using Priderel.Core.QAssoc.BaseClasses;
using Priderel.Interfaces.Enums;
using Priderel.Interfaces.PresentationInterfaces;
using Priderel.Interfaces.ResultInterfaces;
using Priderel.Presentation.Enums;
using Priderel.Presentation.ExtensionMethods;
using Priderel.Presentation.Formatters.RequirementTextFormatters;
using Priderel.Presentation.Interfaces;
using Priderel.Presentation.PresentationData.ResultMessages;

namespace Priderel.Presentation.Formatters
{
    /// <summary>
    /// Galdelio's wording of all story text: requirements, challenges, possessions, results and
    /// tokens. Markup tokens end up as rich text.
    /// </summary>
    public class GaldelioStoryFormatter : IStoryFormatter
    {
        private const string EXCEPTIONAL_FRIENDSHIP = "Exceptional Friendship";
        /// <summary>
        /// Challenge chance thresholds in percent, used by GetChallengeGroup: 70 or more is easy,
        /// 40 to 69 is medium, and below 40 is hard.
        /// </summary>
        private const int EASY_CHANCE = 70;
        private const int MEDIUM_CHANCE = 40;

        /// <summary>
        /// Singleline lets the dot match newlines, so an item spanning lines is still matched; the
        /// lazy group stops at the first closing tag, so two items on one line stay separate.
        /// </summary>
        private static readonly Regex CurrentListItem = new Regex(@"\[listitem-current\](.*?)\[/listitem\]", RegexOptions.Singleline);

        private readonly IQualityRepository _qualityRepository;
        private readonly IDynamicTokenReplacement _dynamicTokens;

        public GaldelioStoryFormatter(IQualityRepository qualityRepository, IDynamicTokenReplacement dynamicTokens)
        {
            _qualityRepository = qualityRepository;
            _dynamicTokens = dynamicTokens;
        }

        public Quality ExceptionalFriendshipQuality
        {
            // Matched by exact name against every loaded quality each time this is read; null if
            // no quality has that name.
            get { return _qualityRepository.GetAll().FirstOrDefault(x => x.Name == EXCEPTIONAL_FRIENDSHIP); }
        }

        // Requirements

        public string GetRequirementIcon(BaseQRequirement qRequirement)
        {
            return qRequirement.AssociatedQuality == null ? string.Empty : qRequirement.AssociatedQuality.Image;
        }

        public string GetFacetQEffectIcon(EventQEffect qEffect)
        {
            return qEffect.AssociatedQuality == null ? string.Empty : qEffect.AssociatedQuality.Image;
        }

        public string GetRequirementTooltip(BaseQRequirement qRequirement, IPossessesQualities possessor, bool isCost)
        {
            var quality = qRequirement.AssociatedQuality;
            if (quality == null)
            {
                return string.Empty;
            }
            // With no possessor the shown current level is 0.
            var current = possessor == null ? 0 : possessor.GetEffectiveQualityLevel(quality);
            var min = qRequirement.MinLevel;
            var max = qRequirement.MaxLevel;

            // Quest requirements with at least one bound use the quest wording; a quest with no
            // bounds falls through to the generic text further down.
            if (quality.Category == Category.Quest && (min.HasValue || max.HasValue))
            {
                return ReplaceFormattingTokens(!max.HasValue ? QuestQRequirementText.DescribeMin(quality, min.Value, current)
                    : !min.HasValue ? QuestQRequirementText.DescribeMax(quality, max.Value, current)
                    : QuestQRequirementText.DesribeMinAndMax(quality, min.Value, max.Value, current));
            }
            // An objective is described together with its parent quest; an objective without a
            // parent, or without bounds, gets the generic wording.
            if (quality.Category == Category.Objective && quality.ParentQuality != null && (min.HasValue || max.HasValue))
            {
                var quest = quality.ParentQuality;
                return ReplaceFormattingTokens(!max.HasValue ? ObjectiveQRequirementText.DescribeMin(quality, quest, min.Value, current)
                    : !min.HasValue ? ObjectiveQRequirementText.DescribeMax(quality, quest, max.Value, current)
                    : ObjectiveQRequirementText.DesribeMinAndMax(quality, quest, min.Value, max.Value, current));
            }

            var name = "[q-name]" + quality.Name + "[/q-name]";
            string text;
            // Cost wording wins over every other case whenever a minimum exists, and ignores any
            // maximum; the current level is still appended at the end.
            if (isCost && min.HasValue)
            {
                text = "This will cost you " + min.Value + " x " + name;
            }
            else if (min.HasValue && max.HasValue)
            {
                // Example: min 3 and max 3 reads "is exactly 3"; min 2 and max 5 reads "is between
                // 2 and 5".
                text = min.Value == max.Value
                    ? "Unlocked when " + name + " is exactly " + min.Value
                    : "Unlocked when " + name + " is between " + min.Value + " and " + max.Value;
            }
            else if (min.HasValue)
            {
                text = quality.Nature == Nature.Thing
                    ? "You need " + min.Value + " x " + name
                    : "Unlocked when " + name + " is at least " + min.Value;
            }
            else if (max.HasValue)
            {
                // A maximum of 0 means the quality must be absent. Example: max 0 with current 2
                // reads "Unlocked when you do not have X (you have 2)".
                text = max.Value == 0
                    ? "Unlocked when you do not have " + name
                    : "Unlocked when " + name + " is no more than " + max.Value;
            }
            else
            {
                // No bounds: only the bold name, without the current level.
                return ReplaceFormattingTokens(name);
            }
            return ReplaceFormattingTokens(text + " (you have " + current + ")");
        }

        public string ReplaceFormattingTokens(string copy)
        {
            if (string.IsNullOrEmpty(copy))
            {
                return string.Empty;
            }
            // Current items are replaced first, because the plain [/listitem] removal below would
            // otherwise strip their closing tag before the regex could match. Example:
            // "[listitem-current]Go[/listitem]" becomes a newline followed by "<b>• Go</b>".
            copy = CurrentListItem.Replace(copy, "\n<b>• $1</b>");
            return copy.Replace("[listitem]", "\n• ").Replace("[/listitem]", string.Empty)
                .Replace("[list]", string.Empty).Replace("[/list]", string.Empty)
                .Replace("[q-name]", "<b>").Replace("[/q-name]", "</b>")
                .RemoveQuestTokens();
        }

        // Challenges

        public int GetChallengeTargetNumber(Challenge challenge, IPossessesQualities possessor)
        {
            return challenge.ChanceFor(possessor);
        }

        public ChallengeGroup GetChallengeGroup(int targetNumber)
        {
            // Example: 70 is easy, 69 and 40 are medium, and 39 is hard.
            return targetNumber >= EASY_CHANCE ? ChallengeGroup.easy
                : targetNumber >= MEDIUM_CHANCE ? ChallengeGroup.medium
                : ChallengeGroup.hard;
        }

        // Qualities

        public string GetQualityLevelAndModifier(BaseQPossession qPossession)
        {
            // The modifier is the effective level minus the base level. Example: base 5 and
            // effective 7 gives "7 (+2)" in green; effective 3 gives "3 (-2)" in red, where the
            // minus comes from the number itself.
            var effective = qPossession.EffectiveLevel;
            var modifier = effective - qPossession.Level;
            if (modifier == 0)
            {
                return effective.ToString();
            }
            return modifier > 0
                ? effective + " <color=#6CBF5A>(+" + modifier + ")</color>"
                : effective + " <color=#D9534F>(" + modifier + ")</color>";
        }

        public string GetQualityLevelDescription(BaseQPossession qPossession)
        {
            var quality = qPossession.AssociatedQuality;
            var description = quality.GetDescriptionForLevel(qPossession.EffectiveLevel);
            // Falls back to the plain name, with no token processing, when the level has no
            // description.
            if (string.IsNullOrEmpty(description))
            {
                return quality.Name;
            }
            // Only character possessions supply an owner for dynamic tokens; any other possession
            // passes null to the replacer.
            var owner = qPossession is CharacterQPossession ? ((CharacterQPossession)qPossession).Owner : null;
            return ReplaceFormattingTokens(ReplaceAllTokens(description, owner));
        }

        public int GetQualityNextLevelPercent(BaseQPossession qPossession)
        {
            // The effective level as a percentage of the quality's cap, truncated to an int; 0
            // when there is no positive cap.
            return (int)PercentOfCap(qPossession.AssociatedQuality, qPossession.EffectiveLevel);
        }

        public string GetQualityDescription(Quality quality)
        {
            return ReplaceFormattingTokens(ReplaceSimpleTokens(quality.Description));
        }

        public string GetExpandedQualityDescription(BaseQPossession qPossession)
        {
            var description = GetQualityDescription(qPossession.AssociatedQuality);
            var levelDescription = qPossession.AssociatedQuality.GetDescriptionForLevel(qPossession.EffectiveLevel);
            if (string.IsNullOrEmpty(levelDescription))
            {
                return description;
            }
            // Only simple and formatting tokens are expanded here, since no character is available
            // for dynamic ones.
            return description + "\n" + ReplaceFormattingTokens(ReplaceSimpleTokens(levelDescription));
        }

        public EquipmentStatus GetEquipmentStatus(BaseQPossession qPossession)
        {
            // Equipped is checked first, so an equipped possession reports Equipped even if its
            // quality is not marked as equippable.
            if (qPossession.IsEquipped)
            {
                return EquipmentStatus.Equipped;
            }
            return qPossession.AssociatedQuality.IsEquippable ? EquipmentStatus.Unequipped : EquipmentStatus.NotEquippable;
        }

        public QualityAppearance GetQualityCategoryAppearance(Quality quality)
        {
            // The Hidden category takes precedence over nature.
            if (quality.Category == Category.Hidden)
            {
                return QualityAppearance.Hidden;
            }
            return quality.Nature == Nature.Thing ? QualityAppearance.Thing : QualityAppearance.Status;
        }

        // Events

        public string DescribeStoryText(string text, Character character)
        {
            return ReplaceFormattingTokens(ReplaceAllTokens(text, character));
        }

        // Results

        public string DescribeQualityChange(IQualityChangeMessage changeMessage, Quality associatedQuality)
        {
            var before = changeMessage.LevelBefore;
            var after = changeMessage.LevelAfter;
            var change = ChangeTypeOf(before, after);
            var name = associatedQuality.RemoveTrailingColon();
            var difference = Math.Abs(after - before);
            // The description is looked up only for a positive new level, and quest tokens are
            // stripped before it is used as message text.
            var description = after > 0 ? associatedQuality.GetDescriptionForLevel(after).RemoveQuestTokens() : string.Empty;
            string text;

            // Quests and objectives show the level description on a gain or change, and plain
            // level wording on a loss or when the level has no description. Example: 2 → 0 reads
            // "You no longer have X."
            if (associatedQuality.Category == Category.Quest || associatedQuality.Category == Category.Objective)
            {
                text = change == QualityChangeType.Lost || string.IsNullOrEmpty(description)
                    ? (after == 0 ? "You no longer have " + name + "." : name + " is now " + after + ".")
                    : description;
            }
            else if (associatedQuality.Nature == Nature.Thing)
            {
                // Counted things report the difference and the new total. Example: 5 → 2 reads
                // "You've lost 3 x X (new total 2)."; 3 → 0 reads "You've lost 3 x X and have none
                // left."
                switch (change)
                {
                    case QualityChangeType.Gained:
                    case QualityChangeType.Increased:
                        text = "You've gained " + difference + " x " + name + " (new total " + after + ").";
                        break;
                    case QualityChangeType.Decreased:
                        text = "You've lost " + difference + " x " + name + " (new total " + after + ").";
                        break;
                    case QualityChangeType.Lost:
                        text = "You've lost " + difference + " x " + name + " and have none left.";
                        break;
                    default:
                        text = "Your " + name + " is unchanged (" + after + ").";
                        break;
                }
            }
            else
            {
                switch (change)
                {
                    case QualityChangeType.Lost:
                        text = "You no longer have " + name + ".";
                        break;
                    case QualityChangeType.Unaltered:
                        text = name + " is unchanged at " + after + ".";
                        break;
                    default:
                        // Reached for Gained, Increased and Decreased; a gain from 0 also reads
                        // "has increased to".
                        text = name + (after > before ? " has increased to " : " has dropped to ") + after
                            + (string.IsNullOrEmpty(description) ? "." : ": " + description);
                        break;
                }
            }
            // Dynamic tokens are not expanded in result text.
            return ReplaceFormattingTokens(ReplaceSimpleTokens(text));
        }

        public string DescribeQualityChangeTooltip(IQualityChangeMessage changeMessage, Quality associatedQuality)
        {
            // Shows the raw before and after levels for every change type, followed by the quality
            // description when that is non-empty.
            var text = associatedQuality.RemoveTrailingColon() + ": " + changeMessage.LevelBefore + " → " + changeMessage.LevelAfter;
            var description = GetQualityDescription(associatedQuality);
            return string.IsNullOrEmpty(description) ? text : text + "\n" + description;
        }

        public string DescribeDifficultyResult(IDifficultyResultMessage difficultyMessage, Quality associatedQuality)
        {
            var name = associatedQuality == null ? "luck" : associatedQuality.Name;
            // This wording differs from DifficultyResultMessage.Message; FormatResult uses this
            // method, not that property.
            return (difficultyMessage.Succeeded ? "You succeeded in a challenge of " + name + "!" : "You failed a challenge of " + name + ".")
                + " (" + difficultyMessage.Chance + "% chance)";
        }

        public string DescribeSecondChanceResult(Quality secondChanceQuality, Quality challengedQuality, bool succeeded, int secondChanceCost)
        {
            // A cost of 0 or less leaves out the cost text.
            return "Your " + secondChanceQuality.Name + " gave you a second chance at " + challengedQuality.Name
                + (secondChanceCost > 0 ? " (costing " + secondChanceCost + ")" : string.Empty)
                + (succeeded ? ", and you succeeded." : ", but you failed.");
        }

        public double GetStartingXpPercent(IQualityChangeMessage changeMessage, Quality associatedQuality)
        {
            return PercentOfCap(associatedQuality, changeMessage.LevelBefore);
        }

        public double GetEndXpPercent(IQualityChangeMessage changeMessage, Quality associatedQuality)
        {
            return PercentOfCap(associatedQuality, changeMessage.LevelAfter);
        }

        public string DescribeFateChange(int changeAmount)
        {
            // Zero counts as a gain: 0 reads "You've gained 0 Fate."; -3 reads "You've spent 3
            // Fate."
            return changeAmount >= 0 ? "You've gained " + changeAmount + " Fate." : "You've spent " + -changeAmount + " Fate.";
        }

        public string DescribeActionChange()
        {
            return "You've used an action.";
        }

        public string DescribeAvatarChange()
        {
            return "Your appearance has changed.";
        }

        public IResultPresentation FormatResult(ICoreMessage message)
        {
            // A difficulty message is tried first, so a message that implements both interfaces is
            // presented as a difficulty result.
            var difficulty = message as IDifficultyResultMessage;
            if (difficulty != null)
            {
                return new DifficultyResultPresentation
                {
                    Message = DescribeDifficultyResult(difficulty, difficulty.Quality),
                    Succeeded = difficulty.Succeeded,
                    Chance = difficulty.Chance,
                    ImageName = difficulty.Quality == null ? string.Empty : difficulty.Quality.Image
                };
            }
            var change = message as IQualityChangeMessage;
            // Any other message, and any change with no quality, falls back to its own Message
            // text with simple and formatting tokens applied.
            if (change == null || change.Quality == null)
            {
                return new TextResultPresentation { Message = ReplaceFormattingTokens(ReplaceSimpleTokens(message.Message)) };
            }

            var quality = change.Quality;
            var changeType = ChangeTypeOf(change.LevelBefore, change.LevelAfter);
            // QuestId is the quality's own id for a quest, the parent's id for an objective that
            // has a parent, and 0 otherwise; Priority comes from IsHeadline, using the same change
            // type that is shown.
            return new QResultPresentation
            {
                Message = DescribeQualityChange(change, quality),
                Tooltip = DescribeQualityChangeTooltip(change, quality),
                ImageName = quality.Image,
                QualityName = quality.RemoveTrailingColon(),
                QualityId = quality.Id,
                Nature = quality.Nature,
                Category = quality.Category,
                ChangeType = changeType,
                Priority = IsHeadline(quality, changeType) ? ResultMessagePriority.Headline : ResultMessagePriority.Standard,
                QuestId = quality.Category == Category.Quest ? quality.Id
                    : quality.Category == Category.Objective && quality.ParentQuality != null ? quality.ParentQuality.Id : 0,
                LevelBefore = change.LevelBefore,
                LevelAfter = change.LevelAfter,
                QuestCompleted = HasBeenCompleted(quality, change.LevelAfter),
                StartingXpPercent = GetStartingXpPercent(change, quality),
                EndXpPercent = GetEndXpPercent(change, quality)
            };
        }

        // Tokens

        public string ReplaceAllTokens(string text, Character character)
        {
            // Dynamic tokens are expanded before simple ones, so any [b] or [br] tags inside
            // dynamic replacements are still converted.
            return ReplaceSimpleTokens(_dynamicTokens.ReplaceDynamicTokens(text, character));
        }

        public string ReplaceSimpleTokens(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return string.Empty;
            }
            return text.Replace("[br]", "\n").Replace("[b]", "<b>").Replace("[/b]", "</b>")
                .Replace("[i]", "<i>").Replace("[/i]", "</i>");
        }

        // Quests

        public bool HasBeenCompleted(Quality quality, int level)
        {
            // Level 0 is never complete, and GetDescriptionForLevel is called only for a positive
            // level.
            return level > 0 && quality.GetDescriptionForLevel(level).MarksQuestComplete();
        }

        public string RemoveQuestTokens(string text)
        {
            return text.RemoveQuestTokens();
        }

        public string GetObjectiveName(Quality quality)
        {
            return quality.RemoveTrailingColon();
        }

        private static QualityChangeType ChangeTypeOf(int before, int after)
        {
            // The checks run in order, so equal levels are Unaltered even at 0, and a change from
            // 0 is Gained before the after == 0 test. Example: 0 → 4 is Gained, 4 → 0 is Lost, 4 →
            // 6 is Increased, and 6 → 4 is Decreased.
            if (before == after)
            {
                return QualityChangeType.Unaltered;
            }
            if (before == 0)
            {
                return QualityChangeType.Gained;
            }
            if (after == 0)
            {
                return QualityChangeType.Lost;
            }
            return after > before ? QualityChangeType.Increased : QualityChangeType.Decreased;
        }

        /// <summary>
        /// Headlines are the base stats and major statuses, and any status gained or lost outright;
        /// counted things are standard lines.
        /// </summary>
        private static bool IsHeadline(Quality quality, QualityChangeType change)
        {
            if (quality.Category == Category.Stat || quality.Category == Category.MajorLateral)
            {
                return true;
            }
            // Example: a status going 0 → 1 is a headline and 1 → 2 is not; a thing going 0 → 5 is
            // not.
            return quality.Nature != Nature.Thing && (change == QualityChangeType.Gained || change == QualityChangeType.Lost);
        }

        private static double PercentOfCap(Quality quality, int level)
        {
            // No cap, or a cap of zero or less, yields 0, which also avoids dividing by zero.
            if (quality == null || !quality.Cap.HasValue || quality.Cap.Value <= 0)
            {
                return 0;
            }
            // Clamped to the range 0 to 100. Example: level 3 with cap 8 gives 37.5; level 10 with
            // cap 8 gives 100.
            return Math.Max(0, Math.Min(100, level * 100.0 / quality.Cap.Value));
        }
    }
}
