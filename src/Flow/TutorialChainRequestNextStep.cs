/*
 * Advances a tutorial chain at the end of a flow. It reads the previous step, writes the step that
 * follows it into one reference, and writes the step after that into a second reference. When the
 * previous step has no successor, both references are reset. The enumerator stays null, so there
 * is nothing to wait for.
 */
using System.Collections;
using Rentetor.Tools.FSM;
using Rentetor.Tools.Values;
using UnityEngine;
using UnityEngine.Assertions;

namespace Rentetor.Tools.Tutorials.Flow
{
    [AddComponentMenu("Rentetor/Tutorials/TutorialChainRequestNextStep")]
    internal class TutorialChainRequestNextStep : FlowPostProcessor
    {
        [SerializeField]
        private TutorialFactory _factory;
        [SerializeField]
        private TutorialChainSheet _chain;
        [SerializeField]
        private TutorialValueRef _previousStep;
        [SerializeField]
        private TutorialReference _newStep;
        [SerializeField]
        private TutorialReference _nextStep;
        
        protected override bool PostProcess(out IEnumerator postProcess)
        {
            postProcess = null;
            
            var chainStep = _previousStep.SafeGetOrDefault();

            if(TrySetNext(chainStep, _newStep, out var nextStep))
            {
                TrySetNext(nextStep, _nextStep, out _);
                return false;
            }
            
            _nextStep.Reset();
            return false;
        }

        private bool TrySetNext(Tutorial tutorial, TutorialReference nextReference, out Tutorial next)
        {
            // A null tutorial also passes so the chain can start from the beginning. For a list
            // without null entries, IndexOf gives -1 and the lookup asks for index 0. With chain
            // [A, B, C] and previous step A, this writes B into the new step and C into the next
            // step.
            if (_chain.TryGetNextStep(tutorial, out next) || tutorial.IsNull())
            {
                nextReference.SafeSetObject(next);
                return true;
            }

            nextReference.Reset();
            return false;
        }
    }
}
