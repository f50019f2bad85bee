/*
 * Builds the view of one event for a character: formatted texts, images defaulted to empty
 * strings, link flags, optional branch presentations and a list of quality effects. Branches and
 * effects are built with ToList during construction, so they are fixed from then on.
 */
using System.Collections.Generic;
using System.Linq;
using Galdelio.Assets.Code.Priderel.Presentation.PresentationData;
using Priderel.Core;
using Priderel.Presentation.Interfaces;

namespace Priderel.Presentation.PresentationData
{
    /// <summary>
    /// An event as shown to the character. Its branches are presented only when the event is
    /// offered for choosing (includeBranches); a result screen shows just the text and effects.
    /// </summary>
    public class EventPresentation
    {
        public EventPresentation(Event e, Character character, IStoryFormatter formatter, bool includeBranches)
        {
            Id = e.Id;
            Name = formatter.DescribeStoryText(e.Name, character);
            Description = formatter.DescribeStoryText(e.Description, character);
            // Uses an empty string instead of null, so views need no null check on images.
            Image = e.Image ?? string.Empty;
            SecondaryImage = e.SecondaryImage ?? string.Empty;
            CanGoBack = e.CanGoBack;
            ExoticEffects = e.ExoticEffects;
            // Keeps the core Branch object as it is, without wrapping it in a presentation.
            ParentBranch = e.ParentBranch;
            // A twist branch names where to go after its result, instead of the event's own link.
            IsTwistResult = ParentBranch != null && ParentBranch.TwistLinkToEventId > 0;
            // True when the event links on by itself or through a twist branch.
            HasLinkedEvent = e.LinkToEvent != null || IsTwistResult;
            // An empty list, never null, when branches are not wanted.
            ChildBranches = includeBranches
                ? e.ChildBranches.Select(x => new BranchPresentation(x, character, formatter)).ToList()
                : new List<BranchPresentation>();
            // Effects with no quality are dropped. Each remaining effect keeps its level and SetTo
            // value and gets a tooltip and icon from the formatter.
            QualityFacetEffects = e.QualityEffects.Where(x => x.AssociatedQuality != null)
                .Select(x => new QFacetEffectsPresentation
                {
                    QualityId = x.AssociatedQuality.Id,
                    QualityName = x.AssociatedQuality.Name,
                    Tag = x.AssociatedQuality.Tag,
                    EffectLevel = x.Level,
                    SetTo = x.SetTo,
                    Tooltip = formatter.GetQualityDescription(x.AssociatedQuality),
                    ImageName = formatter.GetFacetQEffectIcon(x)
                }).ToList();
        }

        public int Id { get; private set; }
        public string Name { get; private set; }
        public string Description { get; private set; }
        public string Image { get; private set; }
        public string SecondaryImage { get; private set; }
        public IEnumerable<BranchPresentation> ChildBranches { get; private set; }
        public bool CanGoBack { get; private set; }
        public string ExoticEffects { get; private set; }
        public bool HasLinkedEvent { get; private set; }
        public bool IsTwistResult { get; private set; }
        public Branch ParentBranch { get; private set; }
        public IEnumerable<QFacetEffectsPresentation> QualityFacetEffects { get; private set; }
    }
}
