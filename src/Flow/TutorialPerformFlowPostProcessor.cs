/*
 * Supplies a flow post-process coroutine for the tutorial held by a reference, looked up in a
 * per-tutorial table.
 */
using System.Collections;
using Rentetor.Helpers.Coroutines;
using Rentetor.Tools.FSM;
using UnityEngine;

namespace Rentetor.Tools.Tutorials.Flow
{
    [CreateAssetMenu(fileName = nameof(TutorialPerformFlowPostProcessor)
        , menuName = "Rentetor/Tutorials/Flow/"+nameof(TutorialPerformFlowPostProcessor))]
    public class TutorialPerformFlowPostProcessor : FlowPostProcessor
    {
        [SerializeField]
        private TutorialReference _reference;
        [SerializeField]
        private TutorialPerformFlowTable _processTable;
        
        protected override bool PostProcess(out IEnumerator postProcess)
        {
            // Assigned first so the out value is set even on the early false return.
            postProcess = CoroutineHelper.Null;
            
            Tutorial tuto = _reference.SafeGetObject();
            if (tuto.IsNull() || !_processTable.TryGetValue(tuto, out FlowPostProcess process)) return false;

            postProcess = process.PostProcess();
            
            // True only when the table entry yielded a non-null coroutine.
            return postProcess != null;
        }
    }
}
