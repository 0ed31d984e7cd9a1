/*
 * Flow post-processor that fires each listed tooltip through the factory, pushing it first when
 * _push is set, and supplies no coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using Rentetor.Tools.FSM;
using UnityEngine;

namespace Rentetor.Tools.Tutorials.Flow
{
    [CreateAssetMenu(fileName = nameof(TutorialTooltipTriggerFlowPostProcessor)
        , menuName = "Rentetor/Tutorials/Flow/"+nameof(TutorialTooltipTriggerFlowPostProcessor))]
    public class TutorialTooltipTriggerFlowPostProcessor : FlowPostProcessor
    {
        [SerializeField]
        private TutorialFactory _factory;
        [SerializeField]
        private bool _push;
        [SerializeField]
        private List<TutorialConditionalTooltip> _tutorials;

        protected override bool PostProcess(out IEnumerator postProcess)
        {
            postProcess = null;
            
            foreach (TutorialConditionalTooltip tutorial in _tutorials)
            {
                TryTrigger(tutorial);
            }
            
            // Always returns false with a null coroutine: the work is done synchronously, and the
            // push and trigger results are ignored.
            return false;
        }
        private bool TryTrigger(TutorialConditionalTooltip tuto)
        {
            if (_push)
            {
                // The push result is ignored, and the trigger is attempted either way.
                _factory.TryPushTutorialToolTip(tuto);
            }
            
            return _factory.TryTriggerTooltip(tuto);
        }
    }
}
