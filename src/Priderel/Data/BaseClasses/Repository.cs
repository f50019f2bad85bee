using System.Collections.Generic;
using System.Linq;
using Priderel.Core;

namespace Priderel.Data.BaseClasses
{
    /// <summary>
    /// Content of one type by id. Concrete repositories derive directly from it and add their
    /// one specific interface (the installer binds each under that interface).
    /// </summary>
    public abstract class Repository<T> where T : Entity
    {
        protected readonly Dictionary<int, T> Items = new Dictionary<int, T>();

        public T Get(int id)
        {
            T item;
            return Items.TryGetValue(id, out item) ? item : null;
        }

        public IEnumerable<T> GetAll()
        {
            return Items.Values.ToList();
        }

        public void Load(IEnumerable<T> items)
        {
            foreach (var item in items)
            {
                Items[item.Id] = item;
            }
        }

        public void Clear()
        {
            Items.Clear();
        }
    }
}
