using Rentetor.Tools.Condition;
using Rentetor.Tools.FSM;
using System.Collections.Generic;
using UnityEngine;

namespace Rentetor.Tools.Tutorials.Flow {
    /// <summary>
    /// A generic unity-serialized data container for Run tutorial conditions
    /// </summary>
    public abstract class TutorialValidatorCondition : ATutorialTransitionCondition, ICondition {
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

        /// <summary>
        /// Test method to see if the condition is valid and should be run
        /// </summary>
        /// <returns>True if the condition is valid and should run, false otherwise</returns>
        public abstract bool Evaluate();

        internal override bool Evaluate(State from, State to) {
            foreach(Transition transition in _transitions) {
                if(transition.Match(from, to)) {
                    // The first listed transition that matches decides alone; the state lists are
                    // then ignored. With _includeTransition off, that transition always passes
                    // without running the check.
                    return !_includeTransition || Evaluate();
                }
            }

            // Both filters must agree. With an include switch off, a state passes this test only
            // when it is absent from its list, so an empty list with the switch off matches every
            // state.
            if(_includeFrom == _from.Contains(from) && _includeTo == _to.Contains(to)) {
                return Evaluate();
            }

            // Moves outside the filters are never blocked.
            return true;
        }
    }
}
