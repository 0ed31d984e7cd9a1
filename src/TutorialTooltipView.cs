/*
 * Shows a tooltip's title and content through two localized string targets, and refreshes whenever
 * the tooltip value reference changes. It listens only while enabled. Because of ExecuteAlways, it
 * also runs in edit mode. A null tooltip leaves the current text in place.
 */
using System;
using Rentetor.Tools;
using Rentetor.Tools.Localization;
using Rentetor.Tools.ValueTarget;
using Rentetor.Tools.Values;
using UnityEngine;
using UnityEngine.Assertions;

namespace Rentetor.Tools.Tutorials
{
    [ExecuteAlways]
    [AddComponentMenu("Rentetor/Tutorials/TutorialTooltipView")]
    internal class TutorialTooltipView : MonoBehaviour
    {
        [SerializeField]
        private TutorialTooltipValueRef _tutorialTooltip;
        [SerializeField]
        private Formatter _formatter;
        [SerializeField]
        private LocalizeStringValueTarget _title;
        [SerializeField]
        private LocalizeStringValueTarget _content;

        private TutorialTooltipReference _registeredReference;
        /// <summary>
        /// Created once and reused, so registering and unregistering pass the same delegate
        /// instance.
        /// </summary>
        private Action _onTutorialChangeCallback;
        

        private Action OnTutorialChangeCallback => _onTutorialChangeCallback ?? (_onTutorialChangeCallback = OnTutorialChange);

        /// <summary>
        /// Pins a fixed tooltip and refreshes at once, rather than waiting for a change
        /// notification.
        /// </summary>
        public void SetValue(TutorialTooltipAsset tooltip)
        {
            _tutorialTooltip.SetFixed(tooltip);
            OnTutorialChange();
        }

        private void OnEnable()
        {
            // Refreshes right after registering, so the view shows the current value as soon as it
            // is enabled.
            Register(true);
            OnTutorialChange();
        }

        private void OnDisable()
        {
            Register(false);
        }

        private void Register(bool toggle)
        {
            _tutorialTooltip.ListenValueRef(this, OnTutorialChangeCallback, ref _registeredReference, toggle);
        }
        
        private void OnTutorialChange()
        {
            var tutorialTooltipValue = _tutorialTooltip.SafeGetOrDefault();
            if (tutorialTooltipValue.IsNull())
            {
                return;
            }

            _title.SafeSetValue(tutorialTooltipValue.Title);
            _content.SafeSetValue(tutorialTooltipValue.Content);
        }
    }
}
