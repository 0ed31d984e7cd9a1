/*
 * Runs a state machine asset. A StateMachineRunner on a scene object starts it on enable, updates
 * the current state's controllers each frame, and ends it on disable. Each transition request
 * passes through every registered ITransitionCondition. A taken transition runs as a coroutine
 * that deactivates the old state's controllers, prepares the new one's, waits on the transition's
 * flow post-process, and then cleans up, switches state and activates. Only one transition runs at
 * a time, and the last request refused while one runs or by a condition is kept and retried.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Rentetor.Helpers.Coroutines;
using UnityEngine;

namespace Rentetor.Tools.FSM
{
    /// <summary>
    /// Starts in its first state. A transition is taken only when every registered condition lets
    /// it; a refused request waits and is tried again by TryCallUpdateCallbackOrDelay, or after the
    /// running transition.
    /// </summary>
    public class FiniteStateMachine : RentetorScriptableObject
    {
        /// <summary>
        /// The first entry is the state Begin starts in.
        /// </summary>
        [SerializeField] private List<State> _states;
        [SerializeField] private List<Transition> _transitions;

        /// <summary>
        /// Every condition here must allow a transition for it to be taken. The list is copied
        /// before each check, so a condition may register or unregister during Evaluate.
        /// </summary>
        private readonly List<ITransitionCondition> _conditions = new List<ITransitionCondition>();
        /// <summary>
        /// Holds at most one refused request, the latest. It is retried when the running transition
        /// ends or on TryCallUpdateCallbackOrDelay.
        /// </summary>
        private Transition _pending;

        public event Action<bool> onTransition;

        public IEnumerable<State> States => _states;
        public IEnumerable<Transition> Transitions => _transitions;
        public State CurrentState { get; private set; }
        public Transition CurrentTransition { get; private set; }

        /************************************************/

        public void RegisterCondition(ITransitionCondition condition, bool toggle)
        {
            if (toggle) _conditions.Add(condition);
            else _conditions.Remove(condition);
        }

        /// <summary>
        /// The game's request; false when it is held, and it is then tried again later.
        /// </summary>
        public bool TryRequestTransition(Transition transition)
        {
            if (transition.IsNull()) return false;
            // While a transition runs, the newest request replaces any pending one and waits for
            // Take's retry.
            if (CurrentTransition.IsNotNull())
            {
                _pending = transition;
                return false;
            }
            // A request from another state is refused and not kept.
            if (transition.From != CurrentState) return false;
            foreach (var condition in _conditions.ToArray())
            {
                if (condition.Evaluate(transition.From, transition.To)) continue;
                _pending = transition;
                return false;
            }
            _pending = null;
            // StartCoroutine runs Take up to its first yield before returning, so
            // CurrentTransition is already set when true is returned.
            CoroutineHelper.StartCoroutine(Take(transition));
            return true;
        }

        /// <summary>
        /// Tries the held request again now, or after the running transition.
        /// </summary>
        public void TryCallUpdateCallbackOrDelay()
        {
            // A pending request stays kept while a transition runs, and Take calls this again when
            // it ends.
            if (CurrentTransition.IsNotNull()) return;
            var pending = _pending;
            // Cleared before the retry so that only a refusal made now keeps it; a null pending
            // makes the retry return false.
            _pending = null;
            TryRequestTransition(pending);
        }

        /************************************************/

        internal bool TryRequestNextState(State from) =>
            from == CurrentState && TryRequestTransition(_transitions.Safe().FirstOrDefault(t => t.From == from));

        internal void Begin()
        {
            // With no states, CurrentState is null and Controllers gives none. All controllers are
            // prepared before any is activated.
            CurrentState = _states.SafeGet(0);
            foreach (var controller in Controllers(CurrentState)) controller.OnPrepare(this, CurrentState);
            foreach (var controller in Controllers(CurrentState)) controller.OnActivate();
        }

        internal void UpdateMachine()
        {
            // Controllers are not updated while a transition runs.
            if (CurrentTransition.IsNotNull()) return;
            foreach (var controller in Controllers(CurrentState)) controller.OnUpdate();
        }

        internal void End()
        {
            // Deactivates and then cleans up, the reverse of Begin; the pending request is dropped
            // too.
            foreach (var controller in Controllers(CurrentState)) controller.OnDeactivate();
            foreach (var controller in Controllers(CurrentState)) controller.OnCleanUp();
            CurrentState = null;
            _pending = null;
        }

        /************************************************/

        private IEnumerator Take(Transition transition)
        {
            // from is read before CurrentTransition is set. The new state's controllers are
            // prepared while the old ones are deactivated but not yet cleaned up, so both sets
            // stay alive while the flow runs.
            var from = CurrentState;
            var to = transition.To;
            CurrentTransition = transition;
            onTransition?.Invoke(true);
            foreach (var controller in Controllers(from)) controller.OnDeactivate();
            foreach (var controller in Controllers(to)) controller.OnPrepare(this, to);

            // The machine waits on the flow's routine here. While it runs, requests are kept
            // pending and UpdateMachine skips the controllers.
            if (transition.FlowPostProcess != null) yield return transition.FlowPostProcess.PostProcess();

            foreach (var controller in Controllers(from)) controller.OnCleanUp();
            CurrentState = to;
            // CurrentTransition is cleared before the new state's controllers activate, so a
            // request they make can start a transition at once.
            CurrentTransition = null;
            foreach (var controller in Controllers(to)) controller.OnActivate();
            onTransition?.Invoke(false);
            // Retries the request kept during this transition; a request whose From is not the new
            // state is dropped.
            TryCallUpdateCallbackOrDelay();
        }

        /// <summary>
        /// Copied to an array so that a controller list changed during the callbacks does not break
        /// the loops.
        /// </summary>
        private static StateController[] Controllers(State state) => state.IsNull() ? Array.Empty<StateController>() : state.Controllers.ToArray();
    }

    /// <summary>
    /// The host's part of the machine: starts it when enabled and updates it every frame.
    /// </summary>
    public class StateMachineRunner : MonoBehaviour
    {
        [SerializeField] private FiniteStateMachine _machine;

        private void OnEnable() => _machine.Begin();
        private void Update() => _machine.UpdateMachine();
        private void OnDisable() => _machine.End();
    }
}
