using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Priderel.Core.QAssoc;
using Priderel.Core.QAssoc.BaseClasses;
using Priderel.Core.QAssocExtensions;
using Priderel.Core.Result;
using Priderel.Interfaces.Enums;

namespace Priderel.Core
{
    /// <summary>
    /// A storylet (root event) or the outcome of a branch; outcomes may offer further branches.
    /// </summary>
    public class Event : EntityWithName
    {
        public Event()
        {
            ChildBranches = new List<Branch>();
            QualitiesRequired = new List<BaseQRequirement>();
            QualityEffects = new List<EventQEffect>();
        }

        public Event(int id) : this()
        {
            Id = id;
        }

        public string Image { get; set; }
        public string SecondaryImage { get; set; }
        public string ExoticEffects { get; set; }
        public Urgency Urgency { get; set; }
        public bool IsRootEvent { get; set; }
        public bool CanGoBack { get; set; }
        public int ChallengeLevel { get; set; }
        // Where a root event can be found; null means anywhere.
        public Setting Setting { get; set; }
        public Area LimitedToArea { get; set; }
        public Event LinkToEvent { get; set; }
        public List<Branch> ChildBranches { get; set; }
        public List<BaseQRequirement> QualitiesRequired { get; set; }
        public List<EventQEffect> QualityEffects { get; set; }

        // The branch this event is an outcome of; set when content is linked.
        [JsonIgnore]
        public Branch ParentBranch { get; set; }

        public bool OpenFor(Character character)
        {
            return character != null && OpenFor(character, character.Setting, character.CurrentArea);
        }

        /// <summary>
        /// Requirements met and the given location matches the event's, where it has one.
        /// </summary>
        public bool OpenFor(Character character, Setting setting, Area area)
        {
            return (Setting == null || Setting.Equals(setting))
                && (LimitedToArea == null || LimitedToArea.Equals(area))
                && QualitiesRequired.OpenFor(character);
        }

        /// <summary>
        /// A linked outcome with nothing to show continues straight to its link.
        /// </summary>
        public bool LinksDirectly()
        {
            return LinkToEvent != null && string.IsNullOrEmpty(Description) && !QualityEffects.Any();
        }

        public CoreResultInfo BestowQualityEffects(Character character)
        {
            var info = new CoreResultInfo(true);
            foreach (var effect in QualityEffects)
            {
                info.AddMessage(effect.ApplyTo(character));
            }
            return info;
        }
    }
}
