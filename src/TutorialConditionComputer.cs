/*
 * Base class for checks run against a tutorial context. Compute only forwards to the subclass's
 * IsValid. TutorialFactory uses these checks to gate tutorials.
 */
using UnityEngine;

namespace Rentetor.Tools.Tutorials
{
    public abstract class TutorialConditionComputer : RentetorScriptableObject
    {
        protected abstract bool IsValid(TutorialContext context);

        internal bool Compute(TutorialContext context)
        {
            return IsValid(context);
        }
    }
}
