using System.Collections.Generic;

namespace Priderel.Core.DataInterfaces
{
    /// <summary>
    /// Loaded content of one type, one canonical instance per id.
    /// </summary>
    public interface IRepository<T> where T : Entity
    {
        // Null for an unknown id.
        T Get(int id);
        IEnumerable<T> GetAll();
        void Load(IEnumerable<T> items);
        void Clear();
    }

    /// <summary>
    /// Entities kept in local storage (saves and the like).
    /// </summary>
    public interface ILocalRepository<T> where T : EntityWithName
    {
        T Get(int id);
        IList<T> GetAll();
        T SaveOrUpdate(T item);
        void Delete(T item);
    }

    public interface IQualityRepository : IRepository<Quality>
    {
    }

    public interface IAreaRepository : IRepository<Area>
    {
    }

    public interface ISettingRepository : IRepository<Setting>
    {
    }

    public interface IPersonaRepository : IRepository<Persona>
    {
    }

    public interface IExchangeRepository : IRepository<Exchange>
    {
    }

    public interface IDomicileRepository : IRepository<Domicile>
    {
    }

    public interface IProspectRepository : IRepository<Prospect>
    {
    }

    public interface IBargainRepository : IRepository<Bargain>
    {
    }

    public interface IEventRepository : IRepository<Event>
    {
        // Open, non-must root events at the character's own location, or at the given one.
        IEnumerable<Event> GetAlwaysRootEventsForCharacter(Character character);
        IList<Event> GetAlwaysRootEventsForCharacter(Character character, Setting setting, Area area);
        IEnumerable<Event> GetMustRootEventsForCharacter(Character character);
        IEnumerable<Branch> GetAvailableBranchesGivenCharacterAndRootEventId(int rootEventId, Character character);
        IEnumerable<Branch> GetFacetTwistBranches(int rootEventId, int branchId, Character character);
    }
}
