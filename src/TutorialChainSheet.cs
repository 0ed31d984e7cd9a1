/*
 * An ordered list of tutorial steps that form a chain. GetFirst uses LINQ First, which throws on
 * an empty list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Assertions;

using Object = UnityEngine.Object;

namespace Rentetor.Tools.Tutorials
{
    [CreateAssetMenu(fileName = "TutorialChainSheet.chain.asset", menuName = Tutorial.MenuName + "TutorialChainSheet")]
    public class TutorialChainSheet : RentetorScriptableObject
    {
        [SerializeField]
        private List<Tutorial> _steps;
        
        internal Tutorial GetFirst()
        {
            return _steps.First();
        }
        
        internal bool TryGetNextStep(Tutorial current, out Tutorial next)
        {
            var index = _steps.IndexOf(current);
            next = _steps.SafeGet(index + 1);

            // The result is true only when current is found and is not the last step. Next may
            // still hold a value when the result is false. With [A, B, C], A gives B and true,
            // while C gives false.
            return index >= 0 && index < _steps.Count - 1;
        }
    }
}
