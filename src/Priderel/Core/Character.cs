/*
 * Holds a character's qualities as a list of possessions and keeps levels, equipment and slots
 * consistent. ChangeQualityLevel clamps, creates or drops possessions and hands a freed slot on;
 * SetEquipped swaps possessions within a slot. The two call each other, so equipping can raise a
 * slot quality and dropping a level can equip a replacement. Level changes, equips and status
 * changes go to the single registered observer. The storylet methods move AtEvent through begin,
 * branch check, finish or abandon.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Priderel.Core.Interfaces;
using Priderel.Core.Interfaces.Observer;
using Priderel.Core.QAssoc;
using Priderel.Core.QAssocExtensions;
using Priderel.Core.Result;
using Priderel.Interfaces.Enums;

namespace Priderel.Core
{
    /// <summary>
    /// A player character: its quality levels, location and place in a storylet. Every level
    /// change is reported to the registered observer.
    /// </summary>
    public class Character : IPossessesQualities
    {
        /// <summary>
        /// There is only one observer: registering replaces it, and with none, changes go
        /// unreported.
        /// </summary>
        private ICharacterObserver _observer;
        private CharacterStatus _status;

        /// <summary>
        /// The collections start empty, so a new character has no null lists.
        /// </summary>
        public Character()
        {
            QualitiesPossessedList = new List<CharacterQPossession>();
            BranchAttempts = new Dictionary<int, int>();
            StoryletCards = new List<StoryletCard>();
            Outfits = new List<Outfit>();
        }

        public string Name { get; set; }
        public User User { get; set; }
        public int Actions { get; set; }
        public World World { get; set; }
        public Setting Setting { get; set; }
        public Area CurrentArea { get; set; }
        public Domicile CurrentDomicile { get; set; }
        public Event AtEvent { get; set; }
        public Quality MantelpieceItem { get; set; }
        public Quality ScrapbookStatus { get; set; }
        public List<StoryletCard> StoryletCards { get; set; }
        public List<Outfit> Outfits { get; set; }
        // Times each branch (by id) has been followed.
        public Dictionary<int, int> BranchAttempts { get; set; }
        public List<CharacterQPossession> QualitiesPossessedList { get; set; }

        public CharacterStatus Status
        {
            get { return _status; }
            set
            {
                // The observer hears only real changes: setting the same status twice reports
                // once.
                var changed = _status != value;
                _status = value;
                if (changed && _observer != null)
                {
                    _observer.StatusChange(this);
                }
            }
        }

        /// <summary>
        /// Newtonsoft's JsonIgnore keeps the observer out of JSON.
        /// </summary>
        [JsonIgnore]
        protected ICharacterObserver Observer
        {
            get { return _observer; }
        }

        public void RegisterObserver(ICharacterObserver observer)
        {
            _observer = observer;
        }

        public IDictionary<Quality, CharacterQPossession> QualitiesPossessedDictionary()
        {
            // ToDictionary throws on a duplicate or null AssociatedQuality.
            return QualitiesPossessedList.ToDictionary(x => x.AssociatedQuality);
        }

        public CharacterQPossession GetPossession(Quality quality)
        {
            // Matched with Quality.Equals; a null quality gives null.
            return quality == null ? null : QualitiesPossessedList.FirstOrDefault(x => quality.Equals(x.AssociatedQuality));
        }

        public int GetQualityLevel(Quality quality)
        {
            var possession = GetPossession(quality);
            return possession == null ? 0 : possession.Level;
        }

        /// <summary>
        /// Level plus the enhancements of equipped possessions.
        /// </summary>
        public virtual int GetEffectiveQualityLevel(Quality quality)
        {
            if (quality == null)
            {
                return 0;
            }
            // Each equipped possession held above 0 adds the level of its enhancements on this
            // quality: Hull 3 plus equipped plating with Hull +2 gives 5.
            var bonus = QualitiesPossessedList.Where(x => x.IsEquipped && x.Level > 0 && x.AssociatedQuality != null)
                .SelectMany(x => x.AssociatedQuality.Enhancements)
                .Where(x => quality.Equals(x.AssociatedQuality)).Sum(x => x.Level);
            return GetQualityLevel(quality) + bonus;
        }

        public bool HasQualityAtAll(Quality quality)
        {
            // Checks the raw level, so enhancements alone do not count as holding the quality.
            return GetQualityLevel(quality) > 0;
        }

        public void AcquireQuality(Quality quality, int change)
        {
            // Widened to long so a large change cannot overflow before the clamp.
            ChangeQualityLevel(quality, (long)GetQualityLevel(quality) + change);
        }

        public void AcquireQualityAtExplicitLevel(Quality quality, int level)
        {
            ChangeQualityLevel(quality, level);
        }

        /// <summary>
        /// Sets a level clamped to 0..Cap. A possession at 0 is dropped (and unequipped); a new
        /// equippable fills its empty slot. Returns the change, or null when nothing changed.
        /// </summary>
        public QualityChangeMessage ChangeQualityLevel(Quality quality, long level)
        {
            if (quality == null)
            {
                return null;
            }
            // Example: Cap 10 turns 15 into 10 and -4 into 0; with no Cap, int.MaxValue is the
            // ceiling.
            var capped = (int)System.Math.Max(0L, System.Math.Min(level, quality.Cap ?? int.MaxValue));
            var possession = GetPossession(quality);
            var before = possession == null ? 0 : possession.Level;
            // No change means no notification and a null result.
            if (capped == before)
            {
                return null;
            }
            if (possession == null)
            {
                // Reached only with a new level above 0, since an unchanged 0 returned above.
                possession = new CharacterQPossession { AssociatedQuality = quality, Owner = this };
                QualitiesPossessedList.Add(possession);
            }
            possession.Level = capped;
            if (capped == 0)
            {
                // Removed before notifying, so the observer sees the possession at level 0 and
                // already gone.
                QualitiesPossessedList.Remove(possession);
            }
            Notify(possession);
            // Dropping an equipped possession unequips it and equips the first other equippable
            // possession for the same slot.
            if (capped == 0 && possession.IsEquipped)
            {
                SetEquipped(possession, false);
                var replacement = QualitiesPossessedList.FirstOrDefault(x => x.AssociatedQuality.IsEquippable
                    && quality.AssignToSlot.Equals(x.AssociatedQuality.AssignToSlot));
                if (replacement != null)
                {
                    SetEquipped(replacement, true);
                }
            }
            else if (before == 0 && quality.IsEquippable && quality.AssignToSlot != null
                && !QualitiesPossessedList.Any(x => x.IsEquipped && quality.AssignToSlot.Equals(x.AssociatedQuality.AssignToSlot)))
            {
                SetEquipped(possession, true);
            }
            return new QualityChangeMessage { Quality = quality, LevelBefore = before, LevelAfter = capped };
        }

        /// <summary>
        /// Equips a held possession into its slot quality (held at least at 1), replacing the one
        /// there, or unequips it; reports the qualities it enhances.
        /// </summary>
        public void SetEquipped(CharacterQPossession possession, bool equipped)
        {
            var slot = possession.AssociatedQuality.AssignToSlot;
            // Does nothing when the state already matches; equipping also needs a slot and a
            // possession still in the list.
            if (possession.IsEquipped == equipped || (equipped && (slot == null || !QualitiesPossessedList.Contains(possession))))
            {
                return;
            }
            if (equipped)
            {
                // This is a snapshot, because the nested calls can change the list.
                foreach (var other in QualitiesPossessedList.Where(x => x.IsEquipped && slot.Equals(x.AssociatedQuality.AssignToSlot)).ToList())
                {
                    SetEquipped(other, false);
                }
                // The slot quality is raised to 1 if it is not held.
                if (GetQualityLevel(slot) == 0)
                {
                    ChangeQualityLevel(slot, 1);
                }
            }
            possession.IsEquipped = equipped;
            foreach (var enhancement in possession.AssociatedQuality.Enhancements)
            {
                Notify(GetPossession(enhancement.AssociatedQuality) ?? new CharacterQPossession { AssociatedQuality = enhancement.AssociatedQuality, Owner = this });
            }
        }

        private void Notify(CharacterQPossession possession)
        {
            if (_observer != null)
            {
                _observer.QualityLevelChange(this, possession);
            }
        }

        public void MoveToArea(Area area)
        {
            CurrentArea = area;
        }

        public CoreResultInfo TryBeginStorylet(Event storylet, Dictionary<int, int> branchAttempts)
        {
            if (storylet == null)
            {
                return new CoreResultInfo(false, "No such event");
            }
            // Only an event of Urgency Must blocks leaving it; beginning the same event again is
            // allowed.
            if (AtEvent != null && !AtEvent.Equals(storylet) && AtEvent.Urgency == Urgency.Must)
            {
                return new CoreResultInfo(false, "A pressing event cannot be left");
            }
            AtEvent = storylet;
            if (_observer != null)
            {
                _observer.CardTaken(this, 0);
            }
            return new CoreResultInfo(true);
        }

        public CoreResultInfo CanFollowBranch(Branch branch)
        {
            if (branch == null)
            {
                return new CoreResultInfo(false, "No such branch");
            }
            // The checks run in order and the first failure's message is returned.
            if (AtEvent == null || !AtEvent.ChildBranches.Contains(branch))
            {
                return new CoreResultInfo(false, "The branch is not offered here");
            }
            if (!branch.QualitiesRequired.OpenFor(this))
            {
                return new CoreResultInfo(false, "The branch is locked");
            }
            if (Actions < branch.ActionCost)
            {
                return new CoreResultInfo(false, "Not enough actions");
            }
            return new CoreResultInfo(true);
        }

        /// <summary>
        /// Ends the current event, moving on to its link when it has one.
        /// </summary>
        public void FinishStorylet()
        {
            // Follows the linked event chain; a null link ends it.
            AtEvent = AtEvent == null ? null : AtEvent.LinkToEvent;
        }

        public void AbandonStorylet()
        {
            AtEvent = null;
        }

        /// <summary>
        /// Drops equipped possessions no longer held and reports the qualities they enhanced.
        /// </summary>
        public virtual void ReevaluateEnhancements()
        {
            // This is a snapshot, because SetEquipped changes IsEquipped during the loop.
            foreach (var possession in QualitiesPossessedList.Where(x => x.IsEquipped && x.Level <= 0).ToList())
            {
                SetEquipped(possession, false);
            }
        }

        public void SpendActions(int actions)
        {
            // A zero spend changes nothing and is not reported.
            if (actions == 0)
            {
                return;
            }
            Actions -= actions;
            if (_observer != null)
            {
                _observer.ActionTaken(this, actions);
            }
        }

        public void CountAttempt(Branch branch)
        {
            int attempts;
            // TryGetValue leaves 0 for an unseen branch, so the first attempt stores 1.
            BranchAttempts.TryGetValue(branch.Id, out attempts);
            BranchAttempts[branch.Id] = attempts + 1;
        }

        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            // Each possession's Owner is set back to this character after loading.
            foreach (var possession in QualitiesPossessedList)
            {
                possession.Owner = this;
            }
        }
    }
}
