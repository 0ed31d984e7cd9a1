using System;
using System.Collections.Generic;

namespace Rentetor.Tools
{
    /// <summary>
    /// Get reuses a freed instance or makes one, then calls Prepare; Free calls ResetElement and
    /// keeps the instance for the next Get.
    /// </summary>
    public static class StaticPooler<T> where T : class, IPoolable, new()
    {
        private static readonly Stack<T> Free = new Stack<T>();

        public static T Get()
        {
            var element = Free.Count > 0 ? Free.Pop() : new T();
            element.Prepare();
            return element;
        }

        internal static void Release(T element)
        {
            if (element == null || Free.Contains(element)) return;
            element.ResetElement();
            Free.Push(element);
        }
    }

    public static class StaticPooler
    {
        public static void Free<T>(T element) where T : class, IPoolable, new() => StaticPooler<T>.Release(element);
    }

    /// <summary>
    /// A pooled list, cleared and given back on Dispose.
    /// </summary>
    public sealed class PoolableList<T> : IPoolable, IDisposable
    {
        private readonly List<T> _list = new List<T>();

        public static PoolableList<T> Pool(out List<T> list)
        {
            var pooled = StaticPooler<PoolableList<T>>.Get();
            list = pooled._list;
            return pooled;
        }

        public void Prepare() { }

        public void ResetElement() => _list.Clear();

        public void Dispose() => StaticPooler.Free(this);
    }
}
