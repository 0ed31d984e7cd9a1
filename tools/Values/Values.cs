/*
 * Concrete value assets for common types, each a Reference with its change notifications, and a
 * ListValue that stores a list with none. Each Ref class hands its constant to ValueReference
 * together with the matching asset type.
 */
using System;
using System.Collections.Generic;
using Rentetor.Tools;
using Rentetor.Tools.References;
using UnityEngine;

namespace Values
{
    public class BoolValue : Reference<bool> { }

    public class StringValue : Reference<string> { }

    public class IntValue : Reference<int> { }

    public class Vector4Value : Reference<Vector4> { }

    /// <summary>
    /// An asset holding a serialized list.
    /// </summary>
    public class ListValue<T> : RentetorScriptableObject, IReference<List<T>>
    {
        [SerializeField] private List<T> _value;

        public bool TryGetValue(out List<T> value)
        {
            // The stored list itself is handed out, so the caller's changes to it change the
            // asset's list; false when none is set.
            value = _value;
            return value != null;
        }

        /// <summary>
        /// Unlike Reference.SetValue, this notifies no listeners.
        /// </summary>
        public void SetValue(List<T> value) => _value = value;
    }

    [Serializable]
    public class BoolValueRef : ValueReference<bool, BoolValue>
    {
        public BoolValueRef(bool value) : base(value) { }
    }

    [Serializable]
    public class IntValueRef : ValueReference<int, IntValue>
    {
        public IntValueRef(int value) : base(value) { }
    }

    [Serializable]
    public class Vector4ValueRef : ValueReference<Vector4, Vector4Value>
    {
        public Vector4ValueRef(Vector4 value) : base(value) { }
    }
}

namespace Rentetor.Tools.Values
{
    /// <summary>
    /// FloatValue sits in Rentetor.Tools.Values, not in Values, so callers need that namespace.
    /// </summary>
    public class FloatValue : Reference<float> { }

    [Serializable]
    public class FloatValueRef : ValueReference<float, FloatValue>
    {
        public FloatValueRef(float value) : base(value) { }
    }
}
