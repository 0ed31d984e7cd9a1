/*
 * Shows conditional tooltips through the factory while its FSM state is live, and can also trigger
 * them. With _activeDuringTransition the tooltips are pushed in Prepare and popped in CleanUp;
 * otherwise they are pushed in Activate and popped in Deactivate. A push counter makes nested
 * pushes share one pop.
 */
using System.Collections.Generic;
using Rentetor.Tools.Extensions;
using Rentetor.Tools.FSM;
using UnityEngine;

namespace Rentetor.Tools.Tutorials.Flow
{
    internal class TutorialTooltipStateController : StateController
    {
        [SerializeField]
        private TutorialFactory _factory;
        [SerializeField]
        private TutorialTooltipList _tutorials;
        [SerializeField]
        private TutorialReference _reference;

        [SerializeField]
        private bool _trigger;
        [SerializeField]
        private bool _activeDuringTransition;
        
        /// <summary>
        /// Counts PushTutorials calls not yet matched by PopTutorials; tooltips are popped only
        /// when the count returns to zero.
        /// </summary>
        private int _pushCount;

        private List<TutorialConditionalTooltip> _pushed;
        private List<TutorialConditionalTooltip> Pushed => _pushed ?? (_pushed = new List<TutorialConditionalTooltip>());

        protected override void Prepare()
        {
            base.Prepare();
            if (!_activeDuringTransition) return;
            PushTutorials();
            TriggerTutorials();
        }

        protected override void Activate()
        {
            if (_activeDuringTransition)
            {
                // The tooltips were already pushed and triggered in Prepare, and here they are
                // triggered again once the state activates.
                TriggerTutorials();
                return;
            }
            PushTutorials();
            TriggerTutorials();
        }
        protected override void Deactivate()
        {
            if (_activeDuringTransition) return;
            PopTutorials();
        }
        protected override void CleanUp()
        {
            if (!_activeDuringTransition) return;
            PopTutorials();
        }
        
        private void PushTutorials()
        {
            // Counted even when nothing is pushed, so every call still pairs with one
            // PopTutorials.
            _pushCount++;
            List<TutorialConditionalTooltip> tutorials = _tutorials.SafeGetValue();
            // With a reference set, only that tutorial's tooltip is pushed; otherwise every
            // tooltip in the list is pushed.
            if (_reference.IsNotNull())
            {
                var possible = _reference.SafeGetObject();
                if (possible.IsNull() || !tutorials.TryGetValue(possible, out TutorialConditionalTooltip tutorial)) return;
                TryPushTutorial(tutorial);
            }
            else
            {
                foreach (TutorialConditionalTooltip tooltip in tutorials)
                {
                    TryPushTutorial(tooltip);
                }
            }
        }
        
        private void TriggerTutorials()
        {
            if (!_trigger) return;
            foreach(TutorialConditionalTooltip tooltip in _pushed.Safe())
            {
                TryTriggerTutorial(tooltip);
            }
        }
        
        private void PopTutorials()
        {
            // Example: two pushes leave the count at 2; the first pop lowers it to 1 and returns,
            // and the second reaches 0 and pops. A count below zero is reset to 0.
            if (--_pushCount > 0) return;
            _pushCount = 0;
            if (_pushed.IsNullOrEmpty()) return;
            // Pops only tooltips that are both in the configured list and recorded as pushed, and
            // removes each one from the record.
            foreach (TutorialConditionalTooltip tooltip in _tutorials.SafeGetValue())
            {
                if (_pushed.Contains(tooltip))
                {
                    _factory.PopTutorialToolTip(tooltip);
                    _pushed.Remove(tooltip);
                }
            }
        }
        
        private bool TryPushTutorial(TutorialConditionalTooltip tooltip)
        {
            // A tooltip that is already pushed counts as success without a second push to the
            // factory.
            if(_pushed.SafeContains(tooltip)) return true;
            if (!_factory.TryPushTutorialToolTip(tooltip)) return false;
            Pushed.Add(tooltip);
            return true;
        }
        private bool TryTriggerTutorial(TutorialConditionalTooltip tooltip)
        {
            if (!_factory.TryTriggerTooltip(tooltip)) return false;
            Debug.Log($"Tooltip trigger {tooltip.name}", this);
            return true;
        }
    }
}
