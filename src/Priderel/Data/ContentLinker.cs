/*
 * Runs after the repositories are loaded and changes the loaded objects in place. It first walks
 * every event breadth-first, registering each outcome event that is held only inline on a branch
 * and queuing it so that its own branches are walked too. It then replaces each id-carrying
 * reference on qualities, events, branches, challenges, settings, shop availabilities and personae
 * with the instance stored in the matching repository, and sets back-links from branches to their
 * event and from outcome events to their branch. The first pass has to run first, or inline
 * outcomes would not be found when the second pass looks them up.
 */
using System.Collections.Generic;
using System.Linq;
using Priderel.Core;
using Priderel.Core.DataInterfaces;
using Priderel.Core.QAssoc;
using Priderel.Core.QAssoc.BaseClasses;

namespace Priderel.Data
{
    /// <summary>
    /// After loading, swaps the id-only references inside content for the repositories'
    /// canonical instances, and files outcome events written inline under their branches.
    /// </summary>
    public static class ContentLinker
    {
        public static void Link(IQualityRepository qualities, IEventRepository events, IAreaRepository areas,
            ISettingRepository settings, IPersonaRepository personae, IExchangeRepository exchanges, IDomicileRepository domiciles)
        {
            // The queue is filled from a copy of the repository's contents, so events loaded
            // during the loop are reached only through the queue. Example: root A has a branch
            // with inline outcome B, and B has a branch with inline outcome C; A's turn loads and
            // queues B, and B's turn loads and queues C.
            var pending = new Queue<Event>(events.GetAll());
            while (pending.Count > 0)
            {
                foreach (var outcome in pending.Dequeue().ChildBranches.SelectMany(x => new[] { x.DefaultEvent, x.FailEvent })
                    .Where(x => x != null && events.Get(x.Id) == null))
                {
                    events.Load(new[] { outcome });
                    pending.Enqueue(outcome);
                }
            }

            foreach (var quality in qualities.GetAll())
            {
                quality.ParentQuality = Find(qualities, quality.ParentQuality);
                quality.AssignToSlot = Find(qualities, quality.AssignToSlot);
                foreach (var enhancement in quality.Enhancements)
                {
                    enhancement.AssociatedQuality = Find(qualities, enhancement.AssociatedQuality);
                }
            }
            foreach (var e in events.GetAll())
            {
                e.Setting = Find(settings, e.Setting);
                e.LimitedToArea = Find(areas, e.LimitedToArea);
                e.LinkToEvent = Find(events, e.LinkToEvent);
                LinkRequirements(qualities, e.QualitiesRequired);
                LinkEffects(qualities, e.QualityEffects);
                foreach (var branch in e.ChildBranches)
                {
                    // Back-link from each branch to the event that holds it in ChildBranches.
                    branch.ParentEvent = e;
                    branch.DefaultEvent = Find(events, branch.DefaultEvent);
                    branch.FailEvent = Find(events, branch.FailEvent);
                    foreach (var outcome in new[] { branch.DefaultEvent, branch.FailEvent }.Where(x => x != null))
                    {
                        outcome.ParentBranch = branch;
                    }
                    LinkRequirements(qualities, branch.QualitiesRequired);
                    foreach (var challenge in branch.Challenges)
                    {
                        challenge.AssociatedQuality = Find(qualities, challenge.AssociatedQuality);
                    }
                }
            }
            foreach (var setting in settings.GetAll())
            {
                setting.Exchange = Find(exchanges, setting.Exchange);
            }
            foreach (var shop in exchanges.GetAll().SelectMany(x => x.Shops))
            {
                LinkRequirements(qualities, shop.QualitiesRequired);
                foreach (var availability in shop.Availabilities)
                {
                    availability.Quality = Find(qualities, availability.Quality);
                    availability.PurchaseQuality = Find(qualities, availability.PurchaseQuality);
                }
            }
            foreach (var persona in personae.GetAll())
            {
                LinkEffects(qualities, persona.QualityEffects);
            }
        }

        private static void LinkRequirements(IQualityRepository qualities, IEnumerable<BaseQRequirement> requirements)
        {
            foreach (var requirement in requirements)
            {
                requirement.AssociatedQuality = Find(qualities, requirement.AssociatedQuality);
            }
        }

        private static void LinkEffects(IQualityRepository qualities, IEnumerable<EventQEffect> effects)
        {
            foreach (var effect in effects)
            {
                effect.AssociatedQuality = Find(qualities, effect.AssociatedQuality);
            }
        }

        // The canonical instance, or the reference itself when nothing is loaded under its id.
        private static T Find<T>(IRepository<T> repository, T reference) where T : Entity
        {
            return reference == null ? null : repository.Get(reference.Id) ?? reference;
        }
    }
}
