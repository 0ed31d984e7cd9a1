using System;

namespace Rentetor.Tools
{
    public interface IUniqueId
    {
        string UniqueId { get; }
    }

    public interface IPoolable
    {
        void Prepare();
        void ResetElement();
    }

    /// <summary>
    /// Implemented by what the game's save code writes and reads back.
    /// </summary>
    public interface ISaveable
    {
        void Clear();
        string Serialize();
        void Deserialize(string json);
    }

    public interface IUpdateable<in T>
    {
        void RegisterUpdateCallback(T callback, bool toggle);
    }

    public interface IUpdateable : IUpdateable<Action> { }

    public interface IPair<out TKey, out TValue>
    {
        TKey Key { get; }
        TValue Value { get; }
    }

    /// <summary>
    /// Editor marker: the asset is loaded with the editor. No run-time work.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class SafeInitializeOnLoadAttribute : Attribute { }
}
