/*
 * Passes as soon as any listed tutorial is marked completed in the save data, checking the
 * tutorials in list order.
 */
using System.Collections.Generic;
using Rentetor.Tools;
using Rentetor.Tools.Localization;
using Sirenix.OdinInspector;
using UnityEngine;
using Values;

namespace Rentetor.Tools.Tutorials
{
    [CreateAssetMenu(fileName = nameof(IsCompletedTutorialCondition) + ".condition.asset",
        menuName = "Rentetor/Tutorials/" + nameof(IsCompletedTutorialCondition))]
    public class IsCompletedTutorialCondition : TutorialCondition
    {
        [SerializeField] private TutorialSaveData _save;
        [SerializeField] private List<Tutorial>   _tutorials;

        /************************************************/

        protected override bool Compute()
        {
            // Stops at the first completed tutorial; an empty list never passes.
            foreach (var tutorial in _tutorials)
            {
                if (_save.GetIsCompletedFTE(tutorial.UniqueId))
                    return true;
            }
            // Reached only when none of the listed tutorials is completed.
            return false;
        }
    }
}
