using System.Collections.Generic;
using UnityEngine;

namespace Rentetor.Tools.FSM
{
    public class State : RentetorScriptableObject
    {
        [SerializeField] private List<StateController> _controllers;

        internal IEnumerable<StateController> Controllers => _controllers.Safe();
    }

    public class Transition : RentetorScriptableObject
    {
        [SerializeField] private State _from;
        [SerializeField] private State _to;
        [SerializeField] private FlowPostProcess _flowPostProcess;

        public State From => _from;
        public State To => _to;
        /// <summary>
        /// Runs while the transition is taken, between the new state's Prepare and the old state's
        /// CleanUp.
        /// </summary>
        public FlowPostProcess FlowPostProcess => _flowPostProcess;

        public bool Match(State from, State to) => _from == from && _to == to;
    }

    public interface ITransitionCondition : Condition.ICondition<State, State> { }
}
