/*
 * Components that each store one value, with typed subclasses for localized text, sprites and
 * flags, and a helper that skips the call when the target is missing.
 */
using Rentetor.Tools.Localization;
using UnityEngine;

namespace Rentetor.Tools.ValueTarget
{
    /// <summary>
    /// A UI element showing one value; Value reads back what it shows.
    /// </summary>
    public abstract class ValueTarget<T> : MonoBehaviour
    {
        [SerializeField] private T _value;

        /// <summary>
        /// Returns what SetValue last stored, or the serialized value before any call.
        /// </summary>
        public T Value => _value;

        public void SetValue(T value) => _value = value;
    }

    public class LocalizeStringValueTarget : ValueTarget<LocalizedStringHandler> { }

    public class SpriteTarget : ValueTarget<Sprite> { }

    public class BoolTarget : ValueTarget<bool> { }

    public static class ValueTargetExtensions
    {
        public static void SafeSetValue<T>(this ValueTarget<T> target, T value)
        {
            if (target != null) target.SetValue(value);
        }
    }
}
