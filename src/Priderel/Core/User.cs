/*
 * Small model types: a user with account-level qualities, character status values, a storylet card
 * pointing at its root event, outfits as lists of quality items, and a replaceable clock. The
 * constructors start their lists empty, so callers can add to them without a null check.
 */
using System;
using System.Collections.Generic;
using Priderel.Core.QAssoc;

namespace Priderel.Core
{
    public class User
    {
        public User()
        {
            QualitiesPossessedList = new List<CharacterQPossession>();
        }

        public User(string name) : this()
        {
            Name = name;
        }

        public string Name { get; set; }
        // Account-level qualities.
        public List<CharacterQPossession> QualitiesPossessedList { get; set; }
    }

    public enum CharacterStatus
    {
        Living,
        GameEnded,
        Retired
    }

    public class StoryletCard
    {
        public Event RootEvent { get; set; }
    }

    public class Outfit
    {
        public Outfit()
        {
            Items = new List<OutfitItem>();
        }

        public string Name { get; set; }
        public List<OutfitItem> Items { get; set; }
    }

    public class OutfitItem
    {
        public Quality Quality { get; set; }
    }

    /// <summary>
    /// The engine's clock; replace Instance to fix time in tests.
    /// </summary>
    public class Clock
    {
        /// <summary>
        /// Static and settable, so assigning it changes the time seen by every caller of
        /// Clock.Instance.Now(); Now is virtual so a subclass can override it.
        /// </summary>
        public static Clock Instance { get; set; } = new Clock();

        public virtual DateTime Now()
        {
            return DateTime.Now;
        }
    }
}
