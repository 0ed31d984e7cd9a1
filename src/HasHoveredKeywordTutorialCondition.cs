/*
 * Passes when the most recently opened link string equals the keyword asset's UniqueId, so a
 * tutorial step can wait until that keyword's link has been opened.
 */
using Rentetor.Tools;
using Rentetor.Tools.ContextualizedText;
using Rentetor.Tools.Localization;
using Sirenix.OdinInspector;
using UnityEngine;
using Values;

namespace Rentetor.Tools.Tutorials
{
    [CreateAssetMenu(fileName = "HasHoveredKeywordTutorialCondition.tutoCondition.asset",
        menuName = Tutorial.MenuName + "HasHoveredKeywordTutorialCondition")]
    internal class HasHoveredKeywordTutorialCondition : TutorialCondition
    {
        [SerializeField] private KeywordAsset _keyword;
        [SerializeField] private StringValue _latestOpenedLink;

        protected override bool Compute()
        {
            // If either asset is unassigned, the condition fails instead of comparing.
            if (_keyword.IsNull() || _latestOpenedLink.IsNull())
                return false;

            return _keyword.UniqueId == _latestOpenedLink.GetValue;
        }
    }
}
