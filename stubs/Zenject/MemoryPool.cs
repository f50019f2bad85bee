// Stand-in for Zenject's MemoryPool and MonoMemoryPool (the object pools src/ derives from).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Zenject
{
    internal interface IMemoryPoolSetup
    {
        void Setup(Func<object> createItem, int initialSize);
    }

    /// <summary>Keeps created items for reuse; an empty pool grows by one item per Spawn.</summary>
    public class MemoryPool<TValue> : IMemoryPoolSetup
    {
        private readonly Stack<TValue> _inactive = new Stack<TValue>();
        private readonly List<TValue> _active = new List<TValue>();
        private Func<object> _createItem;

        void IMemoryPoolSetup.Setup(Func<object> createItem, int initialSize)
        {
            _createItem = createItem;
            for (int i = 0; i < initialSize; i++)
            {
                _inactive.Push(CreateItem());
            }
        }

        public TValue Spawn()
        {
            if (_inactive.Count == 0)
            {
                _inactive.Push(CreateItem());
            }
            TValue item = _inactive.Pop();
            _active.Add(item);
            OnSpawned(item);
            Reinitialize(item);
            return item;
        }

        public void Despawn(TValue item)
        {
            // Unlike Zenject, which keeps only a count of active items and asserts just that an
            // item is not already in the pool, this stub throws for any item it did not spawn or
            // has already taken back.
            if (!_active.Remove(item))
            {
                throw new ZenjectException("Tried to despawn an item that is not active in pool '" + GetType().Name + "'");
            }
            _inactive.Push(item);
            OnDespawned(item);
        }

        public void DespawnAll()
        {
            foreach (TValue item in _active.ToList())
            {
                Despawn(item);
            }
        }

        private TValue CreateItem()
        {
            if (_createItem == null)
            {
                throw new ZenjectException("Pool '" + GetType().Name + "' was not bound with BindMemoryPool");
            }
            var item = (TValue)_createItem();
            Track(item);
            OnCreated(item);
            return item;
        }

        private protected virtual void Track(TValue item)
        {
        }

        protected virtual void OnCreated(TValue item)
        {
        }

        protected virtual void OnSpawned(TValue item)
        {
        }

        protected virtual void OnDespawned(TValue item)
        {
        }

        protected virtual void Reinitialize(TValue item)
        {
        }
    }

    /// <summary>Pool of components: items are inactive while in the pool and go back under their first parent.</summary>
    public class MonoMemoryPool<TValue> : MemoryPool<TValue> where TValue : Component
    {
        private Transform _originalParent;

        private protected override void Track(TValue item)
        {
            _originalParent = item.transform.parent;
        }

        protected override void OnCreated(TValue item)
        {
            item.gameObject.SetActive(false);
        }

        protected override void OnSpawned(TValue item)
        {
            item.gameObject.SetActive(true);
        }

        protected override void OnDespawned(TValue item)
        {
            item.gameObject.SetActive(false);
            if (item.transform.parent != _originalParent)
            {
                item.transform.SetParent(_originalParent, false);
            }
        }
    }
}
