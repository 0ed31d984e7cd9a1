/*
 * Base class for actions run on a tutorial context. Process forwards to the subclass's Compute and
 * is what TutorialFactory's processor lists call.
 */
using UnityEngine;

namespace Rentetor.Tools.Tutorials
{
    public abstract class TutorialProcessor : RentetorScriptableObject
    {
        protected abstract void Compute(TutorialContext context);

        
        internal void Process(TutorialContext context)
        {
            Compute(context);
        }
    }
}
