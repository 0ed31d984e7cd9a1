/*
 * Base class for tutorial conditions. Subclasses supply Compute. Evaluate returns that result and
 * logs a highlighted message to the Unity console each time it is true.
 */
using UnityEngine;

namespace Rentetor.Tools.Tutorials
{
    public abstract class TutorialCondition : RentetorScriptableObject
    {
        protected abstract bool Compute();

        internal bool Evaluate()
        {
            var value = Compute();
            if (value)
            {
                Debug.Log("Condition <color=yellow>" + ToString() + "</color> has been validated!");
            }

            return value;
        }
    }
}
