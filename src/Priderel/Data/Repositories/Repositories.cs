/*
 * Concrete repositories; most add nothing to the generic base. EventRepository adds queries for a
 * given character over its loaded events. Root events are split by urgency, so those marked Must
 * are returned apart from the rest. The branch queries filter a parent event's branches by whether
 * the character meets their requirements, and return null when the parent is not loaded.
 */
using System.Collections.Generic;
using System.Linq;
using Priderel.Core;
using Priderel.Core.DataInterfaces;
using Priderel.Core.QAssocExtensions;
using Priderel.Data.BaseClasses;
using Priderel.Interfaces.Enums;

namespace Priderel.Data.Repositories
{
    public class QualityRepository : Repository<Quality>, IQualityRepository
    {
    }

    public class AreaRepository : Repository<Area>, IAreaRepository
    {
    }

    public class SettingRepository : Repository<Setting>, ISettingRepository
    {
    }

    public class PersonaRepository : Repository<Persona>, IPersonaRepository
    {
    }

    public class ExchangeRepository : Repository<Exchange>, IExchangeRepository
    {
    }

    public class DomicileRepository : Repository<Domicile>, IDomicileRepository
    {
    }

    public class ProspectRepository : Repository<Prospect>, IProspectRepository
    {
    }

    public class BargainRepository : Repository<Bargain>, IBargainRepository
    {
    }

    public class EventRepository : Repository<Event>, IEventRepository
    {
        public IEnumerable<Event> GetAlwaysRootEventsForCharacter(Character character)
        {
            return GetAlwaysRootEventsForCharacter(character, character.Setting, character.CurrentArea);
        }

        /// <summary>
        /// Takes the setting and area explicitly so a caller can ask about a place other than the
        /// character's own; the one-argument overload passes the character's current setting and
        /// area.
        /// </summary>
        public IList<Event> GetAlwaysRootEventsForCharacter(Character character, Setting setting, Area area)
        {
            return Items.Values.Where(x => x.IsRootEvent && x.Urgency != Urgency.Must && x.OpenFor(character, setting, area)).ToList();
        }

        public IEnumerable<Event> GetMustRootEventsForCharacter(Character character)
        {
            // Unlike the non-Must query, OpenFor gets only the character here, with no setting or
            // area.
            return Items.Values.Where(x => x.IsRootEvent && x.Urgency == Urgency.Must && x.OpenFor(character)).ToList();
        }

        public IEnumerable<Branch> GetAvailableBranchesGivenCharacterAndRootEventId(int rootEventId, Character character)
        {
            var root = Get(rootEventId);
            return root == null ? null : root.ChildBranches.Where(x => x.QualitiesRequired.OpenFor(character)).ToList();
        }

        public IEnumerable<Branch> GetFacetTwistBranches(int rootEventId, int branchId, Character character)
        {
            var root = Get(rootEventId);
            var branch = root == null ? null : root.ChildBranches.FirstOrDefault(x => x.Id == branchId);
            if (branch == null || branch.DefaultEvent == null)
            {
                return null;
            }
            return branch.DefaultEvent.ChildBranches.Where(x => x.QualitiesRequired.OpenFor(character)).ToList();
        }
    }
}
