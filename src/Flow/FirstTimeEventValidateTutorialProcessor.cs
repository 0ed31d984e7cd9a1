/*
 * A tutorial processor that records the context's tutorial as completed in the save data. It does
 * this only when the configured table contains that tutorial, and leaves other tutorials
 * untouched.
 */
using UnityEngine;

namespace Rentetor.Tools.Tutorials.Flow
{
    [CreateAssetMenu(fileName = "FirstTimeEventValidateTutorialProcessor.processor.asset", menuName = Tutorial.MenuName + "FirstTimeEventValidateTutorialProcessor")]
    public class FirstTimeEventValidateTutorialProcessor : TutorialProcessor
    {
        [SerializeField]
        private TutorialSaveData _save;

        [SerializeField]
        private TutorialTable _table;


        protected override void Compute(TutorialContext context)
        {
            var tutorial = context.Tutorial;
            if (!_table.Contains(tutorial))
            {
                return;
            }
            
            _save.SetCompletedFTE(tutorial.UniqueId);
        }
    }
}
