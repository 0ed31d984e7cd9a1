using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Rentetor.Tools.FSM
{
    public abstract class FlowPostProcessor : RentetorScriptableObject
    {
        /// <summary>
        /// True means the flow waits on postProcess.
        /// </summary>
        protected abstract bool PostProcess(out IEnumerator postProcess);

        public bool Process(out IEnumerator postProcess) => PostProcess(out postProcess);
    }

    /// <summary>
    /// Runs its processors in order, each once the routine of the one before has ended.
    /// </summary>
    [Serializable]
    public class FlowPostProcess
    {
        [SerializeField] private List<FlowPostProcessor> _processors;

        public IEnumerator PostProcess()
        {
            foreach (var processor in _processors.Safe())
            {
                if (processor.IsNotNull() && processor.Process(out var routine) && routine != null) yield return routine;
            }
        }
    }
}
