/*
 * Lets a tutorial step plug a transition rule into a FiniteStateMachine: activation registers the
 * object as a condition on the machine and deactivation unregisters it, while subclasses supply
 * the test through Evaluate(from, to). The other protected helpers feed inspector dropdowns and
 * let subclasses prompt the machine to update.
 */
using System.Collections;
using Rentetor.Tools.Condition;
using Rentetor.Tools.Extensions;
using Rentetor.Tools.FSM;
using Rentetor.Tools.GUI;
using Sirenix.OdinInspector;
using UnityEngine;

namespace Rentetor.Tools.Tutorials.Flow
{
    public abstract class ATutorialTransitionCondition : TutorialStateProxy, ITransitionCondition, ICondition<State, State>
    {
        [SerializeField]
        private FiniteStateMachine _fsm;

        internal FiniteStateMachine FSM => _fsm.Safe();

        protected override void Activate(TutorialStateContext context) => FSM?.RegisterCondition(this, true);
        protected override void Deactivate(TutorialStateContext context) => FSM?.RegisterCondition(this, false);
        
        internal abstract bool Evaluate(State arg1, State arg2);
        /// <summary>
        /// The interface is implemented explicitly, so the machine reaches the internal abstract
        /// Evaluate without it being made public.
        /// </summary>
        bool ICondition<State, State>.Evaluate(State arg1, State arg2) => Evaluate(arg1, arg2);

        protected IEnumerable IncludeExclude()
        {
            yield return new ValueDropdownItem<bool>("Include", true);
            yield return new ValueDropdownItem<bool>("Exclude", false);
        }

        protected IEnumerable GetStates() => FSM?.States;
        protected IEnumerable GetTransitions() => FSM?.Transitions;

        protected void CallUpdateFSM() => FSM?.TryCallUpdateCallbackOrDelay();
    }
}
