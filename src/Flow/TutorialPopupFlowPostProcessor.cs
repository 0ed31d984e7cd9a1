/*
 * Chains the popup coroutines of a configured list of conditional popups into one post-process,
 * skipping popups the factory has no process for.
 */
using System.Collections;
using System.Collections.Generic;
using Rentetor.Tools.Extensions;
using Rentetor.Tools.FSM;
using UnityEngine;

namespace Rentetor.Tools.Tutorials.Flow
{
    [CreateAssetMenu(fileName = nameof(TutorialPopupFlowPostProcessor)
        , menuName = "Rentetor/Tutorials/Flow/"+nameof(TutorialPopupFlowPostProcessor))]
    public class TutorialPopupFlowPostProcessor : FlowPostProcessor
    {
        [SerializeField]
        private TutorialFactory _factory;
        [SerializeField]
        private List<TutorialConditionalPopup> _tutorials;
        protected override bool PostProcess(out IEnumerator postProcess)
        {
            postProcess = null;
            foreach (TutorialConditionalPopup tutorial in _tutorials)
            {
                if (_factory.TryGetTutorialPopupProcess(tutorial, out IEnumerator process))
                {
                    // Processes are combined through Append in list order.
                    postProcess = postProcess.Append(process);
                }
            }
            
            // Stays false when no popup yielded a process, since postProcess starts null and
            // changes only on success.
            return postProcess != null;
        }
    }
}
