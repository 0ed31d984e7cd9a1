/*
 * Base for assets that act during one tutorial step: internal entry points forward to protected
 * abstract hooks, so subclasses implement the hooks while only this assembly calls them.
 */
namespace Rentetor.Tools.Tutorials.Flow
{
    public abstract class TutorialStateProxy : RentetorScriptableObject
    {
        protected abstract void Activate(TutorialStateContext context);
        protected abstract void UpdateController(TutorialStateContext context);
        protected abstract void Deactivate(TutorialStateContext context);

        internal void OnStateActivated(TutorialStateContext context) => Activate(context);
        internal void OnStateUpdate(TutorialStateContext context) => UpdateController(context);
        internal void OnStateDeactivated(TutorialStateContext context) => Deactivate(context);
    }
}
