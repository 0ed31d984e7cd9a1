using System;
using System.Collections.Generic;
using UnityEngine;

namespace Rentetor.Tools.References
{
    public interface IReference<T>
    {
        bool TryGetValue(out T value);
        void SetValue(T value);
    }

    /// <summary>
    /// An asset holding one current value, set by whoever registers it; listeners run after every
    /// change.
    /// </summary>
    public class Reference<T> : RentetorScriptableObject, IReference<T>
    {
        [SerializeField] private T _value;

        private readonly List<(object Owner, Action Callback)> _listeners = new List<(object, Action)>();

        public T GetValue => _value;

        public bool TryGetValue(out T value)
        {
            value = _value;
            return _value != null;
        }

        public void SetValue(T value)
        {
            _value = value;
            Notify();
        }

        /// <summary>
        /// True makes value current; false clears it only if value is still the current one.
        /// </summary>
        public void RegisterObject(T value, bool toggle)
        {
            if (toggle) SetValue(value);
            else if (EqualityComparer<T>.Default.Equals(_value, value)) Reset();
        }

        public void Reset() => SetValue(default);

        public void Listen(object owner, Action callback, bool toggle)
        {
            if (toggle) _listeners.Add((owner, callback));
            else _listeners.Remove((owner, callback));
        }

        private void Notify()
        {
            foreach (var listener in _listeners.ToArray()) listener.Callback();
        }
    }
}
