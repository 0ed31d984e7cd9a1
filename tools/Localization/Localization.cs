using System;
using UnityEngine;

namespace Rentetor.Tools.Localization
{
    /// <summary>
    /// The text a target shows; without localization tables here it holds the text itself.
    /// </summary>
    [Serializable]
    public class LocalizedStringHandler
    {
        [SerializeField] private string _text;

        public override string ToString() => _text;
    }

    /// <summary>
    /// Editor data: where the localization editor files the string. No run-time work.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class StringLocalizerAttribute : Attribute
    {
        public string Table { get; set; }
        public string SmartKey { get; set; }
        public bool IsSmart { get; set; }
        public bool CanBeEmpty { get; set; }
    }

    /// <summary>
    /// Serialized formatting options of a view; nothing reads them yet.
    /// </summary>
    [Serializable]
    public class Formatter { }
}
