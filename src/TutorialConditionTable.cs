using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Assertions;

namespace Rentetor.Tools.Tutorials
{
    /// <summary>
    /// An asset holding a serialized list of tutorial conditions. Fill appends them to the caller's
    /// list without clearing it, so each call adds the whole list again.
    /// </summary>
    [CreateAssetMenu(fileName = "TutorialConditionTable.table.asset", menuName = Tutorial.MenuName + "TutorialConditionTable")]
    public class TutorialConditionTable : RentetorScriptableObject
    {
        [SerializeField]
        private List<TutorialCondition> _entries;

        public void Fill(List<TutorialCondition> conditions)
        {
            conditions.AddRange(_entries);
        }
    }
}
