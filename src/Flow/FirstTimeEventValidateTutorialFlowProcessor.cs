/*
 * A flow post-process step that marks every tutorial in its list as completed in the save data,
 * then reports nothing to wait for by leaving the enumerator null.
 */
using System.Collections;
using System.Collections.Generic;
using Rentetor.Tools.FSM;
using UnityEngine;

namespace Rentetor.Tools.Tutorials.Flow
{
    [CreateAssetMenu(fileName = "FirstTimeEventValidateTutorialFlowProcessor.flow.asset", menuName = Tutorial.MenuName + "FirstTimeEventValidateTutorialFlowProcessor")]
    public class FirstTimeEventValidateTutorialFlowProcessor : FlowPostProcessor
    {
        [SerializeField]
        private TutorialSaveData _save;

        [SerializeField]
        private List<Tutorial> _entries;


        protected override bool PostProcess(out IEnumerator postProcess)
        {
            postProcess = null;

            foreach (var tuto in _entries)
            {
                // Each tutorial is stored under its UniqueId, which is the asset's name, so
                // renaming the asset changes the stored id.
                _save.SetCompletedFTE(tuto.UniqueId);
            }

            return false;
        }
    }
}
