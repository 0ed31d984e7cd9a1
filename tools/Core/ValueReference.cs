using System;
using Rentetor.Tools.References;
using UnityEngine;

namespace Rentetor.Tools
{
    /// <summary>
    /// A fixed value or a reference asset: the value is the reference's when one is set, else the
    /// fixed one.
    /// </summary>
    [Serializable]
    public class ValueReference<T, TRef> where TRef : Reference<T>
    {
        [SerializeField] private T _value;
        [SerializeField] private TRef _reference;

        public ValueReference(T value)
        {
            _value = value;
        }

        public T Value => _reference != null ? _reference.GetValue : _value;

        /// <summary>
        /// Pins the fixed value and drops the reference, so the pinned value is the one read.
        /// </summary>
        public void SetFixed(T value)
        {
            _reference = null;
            _value = value;
        }

        /// <summary>
        /// Listens to the current reference and remembers it in registered, so the same one is left
        /// when toggle is false even if the reference was changed in between.
        /// </summary>
        public void ListenValueRef(object owner, Action callback, ref TRef registered, bool toggle)
        {
            if (registered != null) registered.Listen(owner, callback, false);
            registered = toggle ? _reference : null;
            if (registered != null) registered.Listen(owner, callback, true);
        }

        public static implicit operator T(ValueReference<T, TRef> reference) => reference.SafeGetOrDefault();
    }
}
