/*
 * Binds a tutorial to a set of conditions and to the popup pages shown for it. Evaluate is the
 * gate and requires every condition to pass. FillPopups then copies the pages into a list owned by
 * the caller, and the Editor methods let tooling attach or detach pages.
 */
using System.Collections.Generic;
using Rentetor.Tools.Localization;
using Sirenix.OdinInspector;
using UnityEngine;

namespace Rentetor.Tools.Tutorials
{
    [CreateAssetMenu(fileName = nameof(TutorialConditionalPopup) + "conditonalPopup.asset", 
         menuName = "Rentetor/Tutorials/" + nameof(TutorialConditionalPopup))]
    public class TutorialConditionalPopup : RentetorScriptableObject
    {
        [SerializeField] private Tutorial _tutorial;
        [SerializeField] private List<TutorialCondition> _conditions;
        [SerializeField] private List<TutorialPopupAsset> _popups;

        /************************************************/

        public Tutorial Tutorial     => _tutorial;
        
        /************************************************/

        internal bool Evaluate()
        {
            // This is a logical AND that exits at the first failing condition; an empty list
            // passes.
            foreach (var condition in _conditions)
            {
                if(!condition.Evaluate()) return false;
            }
            return true;
        }

        public void FillPopups(List<TutorialPopupAsset> popups)
        {
            // Appends into the caller's list instead of returning a new one, so pages from several
            // assets can be gathered into one list.
            popups.AddRangeNotNullNoDuplicate(_popups);
        }

        /************************************************/
        
        public void EditorAdd(Tutorial tuto, TutorialPopupAsset popup)
        {
            _tutorial = tuto;
            // Also rebinds the tutorial, replacing whatever tutorial was bound before.
            _popups.AddNotNullNoDuplicate(popup);
        }
         
        public void EditorRemove(TutorialPopupAsset popup)
        {
            _popups.Remove(popup);
        }
    }
}
