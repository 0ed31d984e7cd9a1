/*
 * Displays one tutorial popup page by copying its title, header, content, footer and image into
 * target components. While enabled it listens to the page reference and copies the fields again on
 * each change. ExecuteAlways makes this run in edit mode as well.
 */
using System;
using Rentetor.Tools.Localization;
using Rentetor.Tools.ValueTarget;
using UnityEngine;

namespace Rentetor.Tools.Tutorials
{
    [AddComponentMenu("Rentetor/Tutorials/" + nameof(TutorialPopupView))]
    [ExecuteAlways]
    internal class TutorialPopupView : MonoBehaviour
    {
        [SerializeField] private TutorialPopupValueRef _tutorialPopup;
        [SerializeField] private Formatter _formatter;

        [SerializeField] private LocalizeStringValueTarget _title;
        [SerializeField] private LocalizeStringValueTarget _header;
        [SerializeField] private SpriteTarget _image;
        [SerializeField] private LocalizeStringValueTarget _content;
        [SerializeField] private LocalizeStringValueTarget _bottom;

        /************************************************/

        private TutorialPopupReference _registeredReference;
        /// <summary>
        /// Built once and cached, so the same delegate instance is handed to ListenValueRef when
        /// subscribing and when unsubscribing.
        /// </summary>
        private Action _onTutorialChangeCallback;

        /************************************************/

        private Action OnTutorialChangeCallback => _onTutorialChangeCallback ??= OnTutorialChange;

        /************************************************/

        private void OnEnable()
        {
            // Registers first and then fills the targets at once, so the view shows the current
            // page without waiting for a change.
            Register(true);
            OnTutorialChange();
        }

        private void OnDisable() => Register(false);

        /************************************************/

        private void Register(bool toggle)
        {
            _tutorialPopup.ListenValueRef(this, OnTutorialChangeCallback, ref _registeredReference, toggle);
        }
        private void OnTutorialChange()
        {
            var page = _tutorialPopup.SafeGetOrDefault();
            // When there is no page, the targets keep whatever they last showed.
            if (page.IsNull()) return;
            
            _title.SafeSetValue(page.Title);
            _header.SafeSetValue(page.Header);
            _content.SafeSetValue(page.Content);
            // The asset's Footer is written to the _bottom target.
            _bottom.SafeSetValue(page.Footer);
            _image.SafeSetValue(page.ImageSprite);
        }
    }
}
