/*
 * Gates the tutorials listed in the table on their first-time-event save state, while any tutorial
 * outside the table passes unconditionally.
 */
using Rentetor.Tools;
using Rentetor.Tools.GUI.Popups;
using Rentetor.Tools.Tables;
using Sirenix.OdinInspector;
using UnityEngine;
using Values;

namespace Rentetor.Tools.Tutorials
{
    [CreateAssetMenu(fileName = nameof(FirstTimeEventTutorialConditionComputer) + ".computer.asset",
        menuName = "Rentetor/Tutorials/ConditionComputers/" + nameof(FirstTimeEventTutorialConditionComputer))]
    public class FirstTimeEventTutorialConditionComputer : TutorialConditionComputer
    {
        [SerializeField] private TutorialSaveData _save;
        [SerializeField] private TutorialTable _table;
        [SerializeField] private BoolValueRef _skip = new BoolValueRef(false);

        protected override bool IsValid(TutorialContext context)
        {
            var tuto = context.Tutorial;

            // A tutorial missing from the table is not gated here, so it counts as valid.
            if (!_table.Contains(tuto)) return true;

            // A raised skip flag, read through its conversion to bool, blocks every listed
            // tutorial; otherwise the save data decides by the tutorial's UniqueId.
            return !_skip && _save.GetIsValidFTE(tuto.UniqueId);
        }
        
        
    }
}
