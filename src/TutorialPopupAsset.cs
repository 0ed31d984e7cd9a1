/*
 * Holds the content of one tutorial popup page: a localized title, header, content and footer plus
 * an optional image, all readable within this assembly. TutorialPopupValueRef and
 * TutorialPopupReference let a field, such as the one in TutorialPopupView, point at a page
 * through the ValueReference and Reference helpers.
 */
using Rentetor.Tools.Localization;
using Rentetor.Tools.Tables;
using Rentetor.Tools.Tables.Generic;
using Sirenix.OdinInspector;
using UnityEngine;
using Values;

namespace Rentetor.Tools.Tutorials
{
    [CreateAssetMenu(fileName = nameof(TutorialPopupAsset) + "tutoPopup.asset", 
        menuName = "Rentetor/Tutorials/" + nameof(TutorialPopupAsset))]
    public class TutorialPopupAsset : RentetorScriptableObject
    {
        /// <summary>
        /// Localization keys come from the Tutorials table, under Popup/ followed by the root's
        /// editor name. The title is the only field marked non-smart, and all four strings may be
        /// left empty.
        /// </summary>
        [SerializeField, StringLocalizer(Table = "Tutorials", SmartKey = "Popup/{Root.EditorName:id(u):}/Title", IsSmart = false, CanBeEmpty = true)] 
        private LocalizedStringHandler _title;
        [SerializeField, StringLocalizer(Table = "Tutorials", SmartKey = "Popup/{Root.EditorName:id(u):}/Header", IsSmart = true, CanBeEmpty = true)]
        private LocalizedStringHandler _header;
        /// <summary>
        /// Optional image, which TutorialPopupView passes unchanged to its sprite target.
        /// </summary>
        [SerializeField] private Sprite _imageSprite;
        [SerializeField, StringLocalizer(Table = "Tutorials", SmartKey = "Popup/{Root.EditorName:id(u):}/Content", IsSmart = true, CanBeEmpty = true)]
        private LocalizedStringHandler _content;
        [SerializeField, StringLocalizer(Table = "Tutorials", SmartKey = "Popup/{Root.EditorName:id(u):}/Footer", IsSmart = true, CanBeEmpty = true)]
        private LocalizedStringHandler _footer;

        /************************************************/

        internal LocalizedStringHandler Title       { get => _title;        private set => _title = value; }
        /// <summary>
        /// The setters on these properties are private, so code outside this class can read the
        /// fields but never replace them.
        /// </summary>
        internal LocalizedStringHandler Content     { get => _content;      private set => _content = value; }
        internal LocalizedStringHandler Header      { get => _header;       private set => _header = value; }
        internal Sprite ImageSprite                 { get => _imageSprite;  private set => _imageSprite = value; }
        internal LocalizedStringHandler Footer      { get => _footer;       private set => _footer = value; }
    }
    
    /// <summary>
    /// Serializable so it can sit as a field on components; it pairs the popup asset type with its
    /// reference asset type for ValueReference.
    /// </summary>
    [System.Serializable]
    internal class TutorialPopupValueRef : ValueReference<TutorialPopupAsset, TutorialPopupReference>
    {
        public TutorialPopupValueRef(TutorialPopupAsset value) : base(value) { }
    }
    
    /// <summary>
    /// Asset type used as the second type argument of TutorialPopupValueRef.
    /// </summary>
    [CreateAssetMenu(fileName = nameof(TutorialPopupReference) + ".reference.asset",
        menuName = "Rentetor/Tutorials/" + nameof(TutorialPopupReference))]
    internal class TutorialPopupReference : References.Reference<TutorialPopupAsset> { }
    
}
