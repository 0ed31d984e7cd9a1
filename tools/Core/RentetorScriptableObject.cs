using UnityEngine;

namespace Rentetor.Tools
{
    /// <summary>
    /// Base of every asset of the toolkit.
    /// </summary>
    public class RentetorScriptableObject : ScriptableObject
    {
        public virtual string EditorName => name;
    }
}
