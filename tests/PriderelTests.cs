/*
 * Checks Priderel's core rules on Character: inclusive requirement bounds, quality caps and
 * clamping with observer reports, equipment enhancements, challenge rolls that choose a branch's
 * default or fail event, root events picked by setting, area, urgency and requirements, and
 * CanFollowBranch's refusals. Challenged builds a one-branch storylet and starts it, so the branch
 * can be followed at once. A Random with a known seed is passed to Follow, so its roll can be
 * worked out in advance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Priderel.Core;
using Priderel.Core.Interfaces.Observer;
using Priderel.Core.QAssoc;
using Priderel.Core.QAssoc.BaseClasses;
using Priderel.Core.QAssocExtensions;
using Priderel.Core.Result;
using Priderel.Data.Repositories;
using Priderel.Interfaces.Enums;
using Xunit;

namespace Galdelio.Tests
{
    public class PriderelTests
    {
        /// <summary>
        /// Keeps only quality changes, as (quality id, new level) pairs; the other observer calls
        /// are ignored.
        /// </summary>
        private class Recorder : ICharacterObserver
        {
            public readonly List<(int Id, int Level)> Changes = new List<(int, int)>();
            public void ActionTaken(Character character, int numActions) { }
            public void CardTaken(Character character, int numCards) { }
            public void QualityLevelChange(Character character, CharacterQPossession p) { Changes.Add((p.AssociatedQuality.Id, p.Level)); }
            public void StatusChange(Character character) { }
            public void FuelChange(float percentageThroughFuel) { }
            public void SuppliesChange(float percentageThroughSupplies) { }
            public void HeatChange(int heat) { }
            public void CurrentExpChange(int currentExp) { }
            public void DockingChange(bool isDocked) { }
        }

        private static readonly Quality Iron = new Quality(1) { Name = "Iron" };

        private static Character With(Quality q, int level)
        {
            var c = new Character();
            c.AcquireQualityAtExplicitLevel(q, level);
            return c;
        }

        [Theory]
        [InlineData(2, false)]
        [InlineData(3, true)]
        [InlineData(5, true)]
        [InlineData(6, false)]
        public void Requirement_bounds_are_inclusive(int level, bool open)
        {
            var r = new BaseQRequirement { AssociatedQuality = Iron, MinLevel = 3, MaxLevel = 5 };
            Assert.Equal(open, r.SatifiesRequirements(With(Iron, level)));
            var other = new BaseQRequirement { AssociatedQuality = new Quality(2), MaxLevel = 0 };
            // Quality 2 isn't held, so its MaxLevel 0 is met and only Iron decides; OpenFor needs
            // every requirement to be met.
            Assert.Equal(open, new[] { r, other }.OpenFor(With(Iron, level)));
            // MinLevel 1 on the unheld quality fails, which closes the set even though Iron at 4
            // is within 3 to 5.
            Assert.False(new[] { r, new BaseQRequirement { AssociatedQuality = new Quality(2), MinLevel = 1 } }.OpenFor(With(Iron, 4)));
        }

        [Fact]
        public void Quality_changes_are_capped_clamped_reported_and_enhanced()
        {
            var capped = new Quality(3) { Cap = 10 };
            var c = new Character();
            var rec = new Recorder();
            c.RegisterObserver(rec);
            // 25 is capped at 10; the later -40 would reach -30 but is clamped at 0, which drops
            // the quality altogether.
            c.AcquireQuality(capped, 25);
            Assert.Equal(10, c.GetEffectiveQualityLevel(capped));
            c.AcquireQuality(capped, -40);
            Assert.False(c.HasQualityAtAll(capped));
            c.AcquireQuality(capped, 0);
            // Adding 0 makes no report, so only the two real changes are recorded.
            Assert.Equal(new[] { (3, 10), (3, 0) }, rec.Changes);

            var slot = new Quality(4);
            // Being equippable with a slot, the ship is equipped into that slot when acquired, and
            // it adds 4 to the capped quality while held.
            var ship = new Quality(5) { IsEquippable = true, AssignToSlot = slot };
            ship.Enhancements.Add(new QEnhancement { AssociatedQuality = capped, Level = 4 });
            c.AcquireQualityAtExplicitLevel(capped, 2);
            c.AcquireQuality(ship, 1);
            // The effective level is the base 2 plus the ship's enhancement of 4.
            Assert.Equal(6, c.GetEffectiveQualityLevel(capped));
            Assert.Equal(ship, c.QualitiesPossessedDictionary()[slot].EquippedPossession.AssociatedQuality);
            c.AcquireQuality(ship, -1);
            // Giving the ship back removes the enhancement, which returns the level to the base 2.
            Assert.Equal(2, c.GetEffectiveQualityLevel(capped));
        }

        private static (Character, Branch, Event, Event) Challenged(int level, int difficulty)
        {
            // Winning adds 2 to Iron, while losing sets it to 1 whatever it was.
            var win = new Event(20);
            win.QualityEffects.Add(new EventQEffect { AssociatedQuality = Iron, Level = 2 });
            var lose = new Event(21);
            lose.QualityEffects.Add(new EventQEffect { AssociatedQuality = Iron, Level = 1, SetTo = true });
            var branch = new Branch { Id = 30, DefaultEvent = win, FailEvent = lose };
            branch.Challenges.Add(new Challenge { AssociatedQuality = Iron, Difficulty = difficulty });
            var root = new Event(10) { IsRootEvent = true };
            root.ChildBranches.Add(branch);
            var c = With(Iron, level);
            // Begins the storylet at the root, so the character stands at an event that offers
            // this branch.
            Assert.True(c.TryBeginStorylet(root, c.BranchAttempts).Success);
            return (c, branch, win, lose);
        }

        [Fact]
        public void Challenge_success_and_failure_follow_the_seeded_roll()
        {
            // Uses the same seed as the Random given to Follow, so the roll that Follow draws is
            // expected to equal this one.
            var roll = new Random(7).Next(100);
            // Level 10 against difficulty 6 gives 100%; level l gives 60*l/6 = 10*l percent.
            var (c, branch, win, lose) = Challenged(roll / 10 + 1, 6);
            var info = branch.Follow(c, new Random(7));
            Assert.Same(win, c.AtEvent);
            Assert.Equal(roll / 10 + 3, c.GetEffectiveQualityLevel(Iron));
            Assert.True(info.GetMessages().OfType<DifficultyResultMessage>().Single().Succeeded);
            // Only the win's Iron change is reported as a quality change.
            Assert.Single(info.GetMessages().OfType<QualityChangeMessage>());
            Assert.False(info.CompromisedSuccess);

            (c, branch, win, lose) = Challenged(roll / 10, 6);
            info = branch.Follow(c, new Random(7));
            Assert.Same(lose, c.AtEvent);
            // The fail event sets Iron to 1 rather than adding to it.
            Assert.Equal(1, c.GetEffectiveQualityLevel(Iron));
            Assert.False(info.GetMessages().OfType<DifficultyResultMessage>().Single().Succeeded);
            c.FinishStorylet();
            Assert.Null(c.AtEvent);
        }

        [Fact]
        public void Root_events_open_by_location_and_urgency()
        {
            var here = new Setting { Id = 1 };
            var area = new Area { Id = 2 };
            var repo = new EventRepository();
            repo.Load(new[]
            {
                new Event(1) { IsRootEvent = true, Setting = here },
                new Event(2) { IsRootEvent = true, Setting = new Setting { Id = 9 } },
                new Event(3) { IsRootEvent = true, LimitedToArea = new Area { Id = 2 } },
                new Event(4) { IsRootEvent = true, Urgency = Urgency.Must, Setting = here },
                new Event(5) { IsRootEvent = false },
                new Event(6) { IsRootEvent = true, QualitiesRequired = { new BaseQRequirement { AssociatedQuality = Iron, MinLevel = 1 } } }
            });
            var c = new Character { Setting = here, CurrentArea = area };
            // Events 1 and 3 open: 1 is in setting 1, and 3 has no setting and is limited to area
            // 2, matched by id. Event 2 is in another setting, 4 is a Must, 5 isn't a root and 6
            // needs Iron.
            Assert.Equal(new[] { 1, 3 }, repo.GetAlwaysRootEventsForCharacter(c).Select(x => x.Id).OrderBy(x => x));
            Assert.Equal(new[] { 4 }, repo.GetMustRootEventsForCharacter(c).Select(x => x.Id));
            // With setting 9 and area 8 passed in, event 2 opens and 3 drops out, because the
            // given area is used instead of the character's own.
            Assert.Equal(new[] { 2 }, repo.GetAlwaysRootEventsForCharacter(c, new Setting { Id = 9 }, new Area { Id = 8 }).Select(x => x.Id));
            c.AcquireQuality(Iron, 1);
            // With Iron at 1, event 6 joins 1 and 3.
            Assert.Equal(3, repo.GetAlwaysRootEventsForCharacter(c, here, area).Count);
        }

        [Fact]
        public void CanFollowBranch_fails_without_throwing()
        {
            var (c, branch, _, _) = Challenged(1, 1);
            // The branch is offered by the current event and has no cost, so it can be followed.
            Assert.True(c.CanFollowBranch(branch).Success);
            Assert.False(c.CanFollowBranch(null).Success);
            // Null and a branch that the current event doesn't offer are both refused by result
            // rather than by an exception.
            Assert.False(c.CanFollowBranch(new Branch { Id = 31 }).Success);
            branch.QualitiesRequired.Add(new BaseQRequirement { AssociatedQuality = Iron, MinLevel = 2 });
            Assert.False(c.CanFollowBranch(branch).Success);
            branch.QualitiesRequired.Clear();
            // An action cost of 1 is refused for this character.
            branch.ActionCost = 1;
            Assert.False(c.CanFollowBranch(branch).Success);
            // Once the storylet is abandoned, no event offers the branch, so it is refused even
            // with no cost.
            c.AbandonStorylet();
            branch.ActionCost = 0;
            Assert.False(c.CanFollowBranch(branch).Success);
        }
    }
}
