using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Priderel.Core.Interfaces;
using Priderel.Core.QAssoc.BaseClasses;
using Priderel.Core.Result;

namespace Priderel.Core
{
    /// <summary>
    /// A choice within an event: optional challenges decide between its success and failure outcomes.
    /// </summary>
    public class Branch : EntityWithName
    {
        // Shared roll source used when Follow is given none; replace it to seed the engine.
        public static Random DefaultRandom = new Random();

        public Branch()
        {
            Challenges = new List<Challenge>();
            QualitiesRequired = new List<BaseQRequirement>();
        }

        public string Image { get; set; }
        public int Ordering { get; set; }
        public int ActionCost { get; set; }
        // Outcome on success or without challenges; outcome when the challenges fail.
        public Event DefaultEvent { get; set; }
        public Event FailEvent { get; set; }
        public int TwistLinkToEventId { get; set; }
        public List<Challenge> Challenges { get; set; }
        public List<BaseQRequirement> QualitiesRequired { get; set; }

        [JsonIgnore]
        public Event ParentEvent { get; set; }

        /// <summary>
        /// Rolls every challenge: all pass is a success, none a failure, some a compromised
        /// success (success outcome, flagged). The outcome becomes AtEvent and its effects apply.
        /// </summary>
        public CoreResultInfo Follow(Character character, Random random)
        {
            random = random ?? DefaultRandom;
            var rolls = Challenges.Select(x => x.Roll(character, random)).ToList();
            var passed = rolls.Count(x => x.Succeeded);
            var succeeded = rolls.Count == 0 || passed > 0;
            var outcome = succeeded || FailEvent == null ? DefaultEvent : FailEvent;

            var info = new CoreResultInfo(true) { CompromisedSuccess = passed > 0 && passed < rolls.Count };
            info.AddMessages(rolls);
            character.SpendActions(ActionCost);
            character.CountAttempt(this);
            character.AtEvent = outcome;
            if (outcome != null)
            {
                info.AddMessages(outcome.BestowQualityEffects(character).GetMessages());
            }
            return info;
        }
    }

    /// <summary>
    /// A test of a quality: chance is 60% at a level equal to Difficulty, scaling with the level,
    /// within 1..100. Without a quality, Difficulty is the percent chance itself.
    /// </summary>
    public class Challenge
    {
        public Quality AssociatedQuality { get; set; }
        public int Difficulty { get; set; }

        public int ChanceFor(IPossessesQualities character)
        {
            if (AssociatedQuality == null)
            {
                return Math.Max(0, Math.Min(100, Difficulty));
            }
            if (Difficulty <= 0)
            {
                return 100;
            }
            var chance = (int)(60L * character.GetEffectiveQualityLevel(AssociatedQuality) / Difficulty);
            return Math.Max(1, Math.Min(100, chance));
        }

        public DifficultyResultMessage Roll(Character character, Random random)
        {
            var chance = ChanceFor(character);
            return new DifficultyResultMessage
            {
                Quality = AssociatedQuality,
                Difficulty = Difficulty,
                Chance = chance,
                Succeeded = random.Next(100) < chance
            };
        }
    }
}
