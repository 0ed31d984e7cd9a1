/*
 * Tutorial step condition on the FSM's states and transitions. As a transition condition it
 * filters moves by listed transitions, then by source and target states. As a step condition it
 * passes when the current or pending target state matches _valid, and it requests validation on
 * every active context when a transition heads toward such a state. All active contexts share one
 * onTransition subscription.
 */
using System;
using System.Collections.Generic;
using Rentetor.Tools.Condition;
using Rentetor.Tools.FSM;
using Rentetor.Tools.GUI;
using UnityEngine;

namespace Rentetor.Tools.Tutorials.Flow
{
    [CreateAssetMenu(
        menuName = "Rentetor/" + nameof(TutorialTransitionCondition),
        fileName = "TutorialTransitionCondition.condition.asset")]
    public class TutorialTransitionCondition : ATutorialTransitionCondition, ICondition
    {
        [SerializeField]
        private bool _includeTransition;
        [SerializeField]
        private List<Transition> _transitions;
        [SerializeField]
        private bool _includeFrom;
        [SerializeField]
        private List<State> _from;
        [SerializeField]
        private bool _includeTo;
        [SerializeField]
        private List<State> _to;
        [SerializeField]
        private bool _includeValid;
        [SerializeField]
        private List<State> _valid;

        private List<TutorialStateContext> _contexts;
        private List<TutorialStateContext> Contexts => _contexts ?? (_contexts = new List<TutorialStateContext>());
        
        protected override void Activate(TutorialStateContext context)
        {
            base.Activate(context);
            List<TutorialStateContext> contexts = Contexts;
            // Subscribes only when the first context arrives; Deactivate unsubscribes once the
            // last one leaves.
            if (contexts.IsNullOrEmpty()) FSM.onTransition += OnTransition;
            contexts.Add(context);
        }
        
        protected override void Deactivate(TutorialStateContext context)
        {
            _contexts?.Remove(context);
            if(_contexts.IsNullOrEmpty()) FSM.onTransition -= OnTransition;
            base.Deactivate(context);
        }

        public bool Evaluate()
        {
            Transition transition = FSM?.CurrentTransition;
            // During a transition, its target state is judged instead of the current state.
            if (transition.IsNotNull())
            {
                return _includeValid == _valid.Contains(transition.To);
            }
            return _includeValid == _valid.Contains(FSM?.CurrentState);
        }

        internal override bool Evaluate(State from, State to)
        {
            bool transit = _includeTransition;
            // A listed transition that matches the move decides alone: it is allowed when
            // _includeTransition is set and refused otherwise.
            foreach (Transition transition in _transitions)
            {
                if (transition.Match(from, to)) return transit; 
            }
            
            // Example: with _includeFrom set and _from {A}, and _includeTo cleared and _to {B}, a
            // move from A to C passes, B to C fails the source test, and A to B fails the target
            // test.
            if (_includeFrom != _from.Contains(from)) return false;
            return _includeTo == _to.Contains(to);
        }

        protected override void UpdateController(TutorialStateContext context)
        {
            if (!Evaluate()) return;
            context.RequestValidate();
        }
        
        private void OnTransition(bool active)
        {
            // Only calls with active set are acted on.
            if (!active) return;

            State current = FSM?.CurrentTransition.Safe()?.To;

            if (_includeValid != _valid.Contains(current)) return;

            for (int i = 0; i < Contexts.Count; i++)
            {
                Contexts[i].RequestValidate();
            }
        }
    }
}
