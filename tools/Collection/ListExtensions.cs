using System.Collections.Generic;

namespace Rentetor.Tools.Collection
{
    public static class ListExtensions
    {
        /// <summary>
        /// Removes every entry equal to item.
        /// </summary>
        public static int RemoveAll<T>(this List<T> list, T item) =>
            list.RemoveAll(entry => EqualityComparer<T>.Default.Equals(entry, item));
    }
}
