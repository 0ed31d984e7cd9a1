/*
 * Holds a tutorial tooltip's localized title and content, and TutorialTooltipValueRef lets fields
 * refer to it through TutorialTooltipReference. EditorName removes every ".tooltip", ".tuto" and
 * ".step" wherever they appear in the asset name, so an asset named "intro.step.tooltip" yields
 * "intro". The SmartKey patterns name Root.EditorName.
 */
using Rentetor.Tools.Localization;
using Rentetor.Tools.Tables;
using Rentetor.Tools.Tables.Generic;
using Sirenix.OdinInspector;
using UnityEngine;
using Values;

namespace Rentetor.Tools.Tutorials
{
    [CreateAssetMenu(fileName = nameof(TutorialTooltipAsset) + "tutoPopup.asset", 
        menuName = "Rentetor/Tutorials/" + nameof(TutorialTooltipAsset))]
    public class TutorialTooltipAsset : RentetorScriptableObject
    {
        /// <summary>
        /// The title may be left empty and is not smart-formatted; the content is smart-formatted
        /// and is the one field marked as not allowed to be empty.
        /// </summary>
        [SerializeField] [StringLocalizer(Table = "Tutorials", SmartKey = "Tooltip/{Root.EditorName:id(u)}/Title", IsSmart = false, CanBeEmpty = true)] 
        private LocalizedStringHandler _title;
        [SerializeField] [StringLocalizer(Table = "Tutorials", SmartKey = "Tooltip/{Root.EditorName:id(u)}/Content", IsSmart = true, CanBeEmpty = false)]
        private LocalizedStringHandler _content;    

        /************************************************/

        internal LocalizedStringHandler Title       { get => _title;        private set => _title = value; }
        internal LocalizedStringHandler Content     { get => _content;      private set => _content = value; }

        /************************************************/

        public override string EditorName => name.Replace(".tooltip", "").Replace(".tuto", "").Replace(".step", "");
    }

    [System.Serializable]
    internal class TutorialTooltipValueRef : ValueReference<TutorialTooltipAsset, TutorialTooltipReference>
    {
        public TutorialTooltipValueRef(TutorialTooltipAsset value) : base(value) { }
    }
    
}
