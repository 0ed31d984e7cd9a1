/*
 * Every clone it makes sits in one of two lists, free or in use, and moves between them only
 * through Get and Free.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Rentetor.Tools.GUI
{
    /// <summary>
    /// Clones of a prefab: Get activates a free one (or a new clone) and prepares it, Free resets
    /// it and puts it away.
    /// </summary>
    [Serializable]
    public class BehaviourPooler<T> where T : MonoBehaviour, IPoolable
    {
        [SerializeField] private T _prefab;
        [SerializeField] private int _initialCount;

        private List<T> _free;
        private List<T> _used;

        /// <summary>
        /// Both lists are built on first access, so each path gets a list even while the field is
        /// still null.
        /// </summary>
        private List<T> FreeItems => _free ??= new List<T>();
        private List<T> Used => _used ??= new List<T>();

        public BehaviourPooler(int initialCount)
        {
            _initialCount = initialCount;
        }

        public T Prefab => _prefab;
        public int UsedCount => Used.Count;

        public T Get()
        {
            while (FreeItems.Count + Used.Count < _initialCount) FreeItems.Add(Create());
            // With an initial count of 3, the first Get clones three inactive items and hands out
            // the last one; a Get with no free item clones one more beyond the count.
            var item = FreeItems.Count > 0 ? FreeItems[^1] : Create();
            FreeItems.Remove(item);
            Used.Add(item);
            item.gameObject.SetActive(true);
            item.Prepare();
            return item;
        }

        public void Free(T item)
        {
            // An item not in use is left untouched, so freeing it a second time does nothing.
            if (!Used.Remove(item)) return;
            item.ResetElement();
            item.gameObject.SetActive(false);
            FreeItems.Add(item);
        }

        private T Create()
        {
            var item = Object.Instantiate(_prefab);
            item.gameObject.SetActive(false);
            return item;
        }
    }
}
