/*
 * Checks how GaldelioStoryFormatter and the presentation classes turn Priderel data into text:
 * quality changes worded by nature and category, quest links and completion tags, challenge target
 * numbers and bands, requirement tooltips, token replacement in branch text, and event links. The
 * formatter and its token replacement share one QualityRepository, loaded in the constructor, so
 * quality names in tokens resolve against these four qualities. xUnit builds a new instance for
 * each test, so the repository reload in the last test touches no other.
 */
using System.Collections.Generic;
using System.Linq;
using Galdelio.Assets.Code.Galdelio.Game.Fetches;
using Galdelio.Assets.Code.Galdelio.Game.Formatters;
using Galdelio.Assets.Code.Priderel.Core.Provider;
using Priderel.Core;
using Priderel.Core.QAssoc.BaseClasses;
using Priderel.Core.Result;
using Priderel.Data.Repositories;
using Priderel.Interfaces.Enums;
using Priderel.Presentation;
using Priderel.Presentation.Enums;
using Priderel.Presentation.Formatters;
using Priderel.Presentation.PresentationData;
using Priderel.Presentation.PresentationData.ResultMessages;
using Xunit;

namespace Galdelio.Tests
{
    public class PriderelPresentationTests
    {
        private readonly QualityRepository _qualities = new QualityRepository();
        private readonly GaldelioStoryFormatter _formatter;

        private static readonly Quality Iron = new Quality(1) { Name = "Iron", Nature = Nature.Status };
        private static readonly Quality Goods = new Quality(2) { Name = "Rations", Nature = Nature.Thing, Category = Category.Goods };
        /// <summary>
        /// The quest's name ends in a colon that never shows; its level descriptions start at 1 and
        /// 5, and the [complete] tag on the second marks the quest as done.
        /// </summary>
        private static readonly Quality Quest = new Quality(3)
        {
            Name = "The Lost Key:", Category = Category.Quest,
            LevelDescriptions = new List<QualityLevelDescription>
            {
                new QualityLevelDescription { DescriptionStartsAt = 1, Description = "Searching" },
                new QualityLevelDescription { DescriptionStartsAt = 5, Description = "Found it[complete]" }
            }
        };
        /// <summary>
        /// Objective has Quest as its parent, so its changes carry the quest's id.
        /// </summary>
        private static readonly Quality Objective = new Quality(4) { Name = "Ask around", Category = Category.Objective, ParentQuality = Quest };

        public PriderelPresentationTests()
        {
            _qualities.Load(new[] { Iron, Goods, Quest, Objective });
            _formatter = new GaldelioStoryFormatter(_qualities, new DynamicTokenReplacement(_qualities));
        }

        private static Character With(Quality quality, int level)
        {
            var character = new Character { Name = "Ada" };
            character.AcquireQualityAtExplicitLevel(quality, level);
            return character;
        }

        private QResultPresentation Change(Quality quality, int before, int after)
        {
            // Formats a single change and casts it, since every quality change is expected to
            // present as a QResultPresentation.
            return (QResultPresentation)_formatter.FormatResult(new QualityChangeMessage { Quality = quality, LevelBefore = before, LevelAfter = after });
        }

        [Fact]
        public void Quality_changes_are_worded_by_nature_and_tied_to_their_quest()
        {
            // Goods are Things: 2 to 5 is worded as a gain of 3 with the new total, and falling to
            // 0 says none are left.
            Assert.Equal("You've gained 3 x Rations (new total 5).", Change(Goods, 2, 5).Message);
            Assert.Equal("You've lost 2 x Rations and have none left.", Change(Goods, 2, 0).Message);
            Assert.Equal(ResultMessagePriority.Standard, Change(Goods, 0, 5).Priority);

            // Iron is a Status: first gaining it is a Headline, while a later rise from 2 to 3 is
            // only Standard.
            var iron = Change(Iron, 0, 2);
            Assert.Equal(QualityChangeType.Gained, iron.ChangeType);
            Assert.Equal(ResultMessagePriority.Headline, iron.Priority);
            Assert.Equal("Iron has increased to 2.", iron.Message);
            Assert.Equal(ResultMessagePriority.Standard, Change(Iron, 2, 3).Priority);

            // Going from 1 to 5 reaches the description that starts at 5, so the message is 'Found
            // it' with [complete] stripped and the quest flagged done; the colon is dropped from
            // the name.
            var quest = Change(Quest, 1, 5);
            Assert.Equal(3, quest.QuestId);
            Assert.Equal("The Lost Key", quest.QualityName);
            Assert.Equal("Found it", quest.Message);
            Assert.True(quest.QuestCompleted);
            // Reaching 1 gives 'Searching', which has no [complete] tag.
            Assert.False(Change(Quest, 0, 1).QuestCompleted);
            Assert.Equal(3, Change(Objective, 0, 1).QuestId);
            // Iron belongs to no quest, which gives QuestId 0.
            Assert.Equal(0, Change(Iron, 1, 2).QuestId);
        }

        [Fact]
        public void Only_challenge_messages_are_flushed_when_a_branch_is_followed()
        {
            var fetch = new MessageDisplayFetch();
            fetch.AddMessage(new QualityChangeMessage { Quality = Iron, LevelBefore = 1, LevelAfter = 2 });
            fetch.AddMessage(new DifficultyResultMessage { Quality = Iron, Succeeded = true, Chance = 60 });

            // Only the DifficultyResultMessage is flushed here; the quality change stays queued
            // for the general flush, which then empties the rest.
            var challenges = fetch.FlushChallengeMessagesAsPresentations(_formatter).ToList();
            Assert.True(Assert.IsType<DifficultyResultPresentation>(Assert.Single(challenges)).Succeeded);
            Assert.IsType<QResultPresentation>(Assert.Single(fetch.FlushMessagesAsPresentations(_formatter)));
            Assert.Empty(fetch.GetMessagesAsList());
        }

        [Fact]
        public void Challenge_shows_the_rolled_chance_and_its_band()
        {
            // The target is 60 × level / difficulty = 60 × 2 / 4 = 30, which falls in the hard
            // band; 60 is medium and 70 easy.
            var presentation = new ChallengePresentation(new Challenge { AssociatedQuality = Iron, Difficulty = 4 }, With(Iron, 2), _formatter);
            Assert.Equal(30, presentation.TargetNumber);
            Assert.Equal(ChallengeGroup.hard, presentation.ChallengeLevel);
            Assert.Equal(ChallengeGroup.medium, _formatter.GetChallengeGroup(60));
            Assert.Equal(ChallengeGroup.easy, _formatter.GetChallengeGroup(70));
        }

        [Fact]
        public void Requirement_tooltips_mark_the_current_quest_stage_and_lock_unmet_branches()
        {
            var character = With(Quest, 1);
            // At quest level 1 the tooltip lists every stage and bolds the current one, Searching.
            var tooltip = _formatter.GetRequirementTooltip(new BaseQRequirement { AssociatedQuality = Quest, MinLevel = 1 }, character, false);
            Assert.Equal("Unlocked when <b>The Lost Key</b> is:\n<b>• Searching</b>\n• Found it", tooltip);
            // Ordinary qualities show the minimum and the level held, which is 0 here because the
            // character has no Iron.
            Assert.Equal("Unlocked when <b>Iron</b> is at least 3 (you have 0)",
                _formatter.GetRequirementTooltip(new BaseQRequirement { AssociatedQuality = Iron, MinLevel = 3 }, character, false));

            // [name] takes the character's name, [qld:...] gives the quality's current level
            // description, and [q:...] its level, which is 0 for a name that matches no quality.
            var branch = new Branch { Id = 7, Name = "Open the door, [name]", Description = "[qld:The Lost Key:] ([q:The Lost Key:], [q:Nothing])" };
            branch.QualitiesRequired.Add(new BaseQRequirement { AssociatedQuality = Iron, MinLevel = 3 });
            var presentation = new BranchPresentation(branch, character, _formatter);
            // One unmet requirement locks the whole branch as well as that requirement's own
            // entry.
            Assert.True(presentation.IsLocked);
            Assert.True(presentation.QualityRequirements.Single().IsLocked);
            Assert.Equal("Open the door, Ada", presentation.Name);
            Assert.Equal("Searching (1, 0)", presentation.Description);
        }

        [Fact]
        public void Twist_results_link_through_their_parent_branch()
        {
            var character = With(Iron, 1);
            // Event 10 has no link of its own; the link comes from TwistLinkToEventId on the
            // branch that led to it.
            var result = new Event(10) { ParentBranch = new Branch { TwistLinkToEventId = 12 } };
            var presentation = new EventPresentation(result, character, _formatter, false);
            Assert.True(presentation.IsTwistResult);
            Assert.True(presentation.HasLinkedEvent);

            // A parent branch without a twist id gives no link, while an event's own LinkToEvent
            // does.
            var plain = new EventPresentation(new Event(11) { ParentBranch = new Branch() }, character, _formatter, false);
            Assert.False(plain.HasLinkedEvent);
            Assert.True(new EventPresentation(new Event(11) { LinkToEvent = new Event(12) }, character, _formatter, false).HasLinkedEvent);
        }

        [Fact]
        public void Well_known_qualities_are_the_repository_instances_found_by_name()
        {
            var provider = new GaldelioWellKnownQualityProvider(_qualities);
            Assert.Same(Iron, provider.Iron());
            Assert.True(provider.IsHighwayQuality(Iron.Id));
            Assert.False(provider.IsHighwayQuality(Goods.Id));
            // No quality named Fuel is loaded, so Fuel() gives null.
            Assert.Null(provider.Fuel());

            // Same id with an upper-case name: after Clear and Load the provider returns the new
            // instance, so its name match ignores case and keeps nothing cached.
            var reloaded = new Quality(1) { Name = "IRON" };
            _qualities.Clear();
            _qualities.Load(new[] { reloaded });
            Assert.Same(reloaded, provider.Iron());
        }
    }
}
