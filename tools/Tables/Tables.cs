using System;
using System.Collections.Generic;
using UnityEngine;

namespace Rentetor.Tools.Tables
{
    /// <summary>
    /// An asset with a serialized list.
    /// </summary>
    public class ListCollectionAsset<T> : RentetorScriptableObject
    {
        [SerializeField] private List<T> _entries;

        public bool Contains(T item) => _entries != null && _entries.Contains(item);
    }
}

namespace Rentetor.Tools.Tables.Generic
{
    /// <summary>
    /// Serialized key/value entries; the first entry with the key wins.
    /// </summary>
    public class AssetTable<TKey, TValue> : RentetorScriptableObject
    {
        [Serializable]
        private class Entry
        {
            [SerializeField] private TKey _key;
            [SerializeField] private TValue _value;

            public TKey Key => _key;
            public TValue Value => _value;
        }

        [SerializeField] private List<Entry> _entries;

        public bool TryGetValue(TKey key, out TValue value)
        {
            var entry = _entries?.Find(e => EqualityComparer<TKey>.Default.Equals(e.Key, key));
            value = entry != null ? entry.Value : default;
            return entry != null;
        }
    }

    /// <summary>
    /// A key to a list of values.
    /// </summary>
    public class AssetListTable<TKey, TValue> : RentetorScriptableObject
    {
        [Serializable]
        private class Entry
        {
            [SerializeField] private TKey _key;
            [SerializeField] private List<TValue> _values;

            public TKey Key => _key;
            public List<TValue> Values => _values;
        }

        [SerializeField] private List<Entry> _entries;

        /// <summary>
        /// Appends the values of every entry with the key to list.
        /// </summary>
        public void Fill(TKey key, List<TValue> list)
        {
            foreach (var entry in _entries ?? new List<Entry>())
            {
                if (EqualityComparer<TKey>.Default.Equals(entry.Key, key) && entry.Values != null) list.AddRange(entry.Values);
            }
        }
    }
}
