/*
 * Null-tolerant helpers for Unity objects, collections, key-value pairs and reference assets. Most
 * of them check their receiver and then do nothing or return a default instead of throwing. The
 * list helpers keep a list free of nulls and repeats, TryGetValue does a linear first-match
 * lookup, and the reference helpers read or write through IReference, Reference and
 * ValueReference.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Rentetor.Tools.References;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Rentetor.Tools
{
    /// <summary>
    /// Null-safe helpers: a null receiver does nothing or gives the default.
    /// </summary>
    public static class SafeExtensions
    {
        /// <summary>
        /// Because T is a Unity object, == uses Unity's operator, so a destroyed object comes back
        /// as a real null that ?. and ?? treat as null.
        /// </summary>
        public static T Safe<T>(this T obj) where T : Object => obj == null ? null : obj;
        public static IEnumerable<T> Safe<T>(this IEnumerable<T> enumerable) => enumerable ?? Enumerable.Empty<T>();

        public static bool IsNull(this object obj) => obj == null;
        public static bool IsNotNull(this object obj) => obj != null;
        public static bool SafeIsNotNull(this object obj) => obj != null;

        public static string GetName(this Object obj) => obj == null ? "null" : obj.name;

        public static void SafeSetEnabled(this Behaviour behaviour, bool enabled)
        {
            if (behaviour != null) behaviour.enabled = enabled;
        }

        /************************************************/

        public static T SafeGet<T>(this IList<T> list, int index) =>
            list != null && index >= 0 && index < list.Count ? list[index] : default;

        public static bool SafeContains<T>(this ICollection<T> collection, T item) => collection != null && collection.Contains(item);

        public static bool IsNullOrEmpty<T>(this ICollection<T> collection) => collection == null || collection.Count == 0;

        public static bool SafeEquals<T>(this T value, T other) => EqualityComparer<T>.Default.Equals(value, other);

        /// <summary>
        /// Skips null and any item already present by Equals, so adding the same item twice keeps
        /// one copy; the lookup is linear.
        /// </summary>
        public static void AddNotNullNoDuplicate<T>(this List<T> list, T item)
        {
            if (item == null || list.Contains(item)) return;
            list.Add(item);
        }

        public static void AddRangeNotNullNoDuplicate<T>(this List<T> list, IEnumerable<T> items)
        {
            foreach (var item in items.Safe()) list.AddNotNullNoDuplicate(item);
        }

        /// <summary>
        /// Returns the first pair whose key matches. Null pairs are skipped, and a null sequence
        /// finds nothing.
        /// </summary>
        public static bool TryGetValue<TKey, TValue>(this IEnumerable<IPair<TKey, TValue>> pairs, TKey key, out TValue value)
        {
            foreach (var pair in pairs.Safe())
            {
                if (pair == null || !EqualityComparer<TKey>.Default.Equals(pair.Key, key)) continue;
                value = pair.Value;
                return true;
            }
            value = default;
            return false;
        }

        /************************************************/

        public static T SafeGetValue<T>(this IReference<T> reference) =>
            reference != null && reference.TryGetValue(out var value) ? value : default;

        public static void SafeSetValue<T>(this IReference<T> reference, T value) => reference?.SetValue(value);

        /// <summary>
        /// Goes through SafeGetValue, so a null reference or a failed TryGetValue gives default.
        /// </summary>
        public static T SafeGetObject<T>(this Reference<T> reference) => reference.SafeGetValue();

        public static void SafeSetObject<T>(this Reference<T> reference, T value) => reference?.RegisterObject(value, true);

        /// <summary>
        /// A null reference gives default; otherwise this returns Value, which prefers the
        /// reference asset over the fixed value.
        /// </summary>
        public static T SafeGetOrDefault<T, TRef>(this ValueReference<T, TRef> reference) where TRef : Reference<T> =>
            reference == null ? default : reference.Value;
    }
}
