namespace Rentetor.Tools.FSM
{
    /// <summary>
    /// Asset on a State: the machine calls Prepare and Activate on entering, UpdateController every
    /// frame, Deactivate and CleanUp on leaving.
    /// </summary>
    public abstract class StateController : RentetorScriptableObject
    {
        private FiniteStateMachine _machine;
        private State _state;

        protected virtual void Prepare() { }
        protected abstract void Activate();
        protected virtual void UpdateController() { }
        protected abstract void Deactivate();
        protected abstract void CleanUp();

        /// <summary>
        /// Requests the first transition out of this controller's state.
        /// </summary>
        protected bool TryRequestNextState() => _machine != null && _machine.TryRequestNextState(_state);

        internal void OnPrepare(FiniteStateMachine machine, State state)
        {
            _machine = machine;
            _state = state;
            Prepare();
        }

        internal void OnActivate() => Activate();
        internal void OnUpdate() => UpdateController();
        internal void OnDeactivate() => Deactivate();
        internal void OnCleanUp() => CleanUp();
    }
}
