/*
 * Flow post-processor that asks the factory to evaluate validation for each listed tooltip, pops
 * each one afterwards when _pop is set, and supplies no coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using Rentetor.Tools.FSM;
using UnityEngine;

namespace Rentetor.Tools.Tutorials.Flow
{
    [CreateAssetMenu(fileName = nameof(TutorialTooltipValidateFlowPostProcessor)
        , menuName = "Rentetor/Tutorials/Flow/"+nameof(TutorialTooltipValidateFlowPostProcessor))]
    public class TutorialTooltipValidateFlowPostProcessor : FlowPostProcessor
    {
        [SerializeField]
        private TutorialFactory _factory;
        [SerializeField]
        private bool _pop;
        [SerializeField]
        private List<TutorialConditionalTooltip> _tutorials;

        protected override bool PostProcess(out IEnumerator postProcess)
        {
            postProcess = null;
            
            foreach (TutorialConditionalTooltip tutorial in _tutorials)
            {
                _factory.EvaluateTooltipValidation(tutorial);
                // The pop comes after validation, so each tooltip is evaluated before it is
                // removed.
                if(_pop) _factory.PopTutorialToolTip(tutorial);
            }
            
            // All work has finished by this point, so there is nothing for the flow to wait on.
            return false;
        }
    }
}
