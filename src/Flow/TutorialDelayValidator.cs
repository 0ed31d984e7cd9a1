/*
 * A condition that passes only after Evaluate has been called steadily for the validation delay.
 * Evaluate builds up _delay, and UpdateController requests validation once the delay is reached.
 * If Evaluate stops being called for the reset delay, UpdateController clears both counters. Both
 * counters use -1 to mean "not started".
 */
using UnityEngine;
using Rentetor.Tools.Condition;
using Rentetor.Tools.Utils;

namespace Rentetor.Tools.Tutorials.Flow
{
    [CreateAssetMenu(fileName = "TutorialDelayValidator.asset", menuName = "Rentetor/TutorialDelayValidator")]
    internal class TutorialDelayValidator : TutorialStateProxy, ICondition
    {
        [SerializeField]
        private EDeltaTime _deltaTime = EDeltaTime.DeltaTime;
        [SerializeField]
        private Values.FloatValueRef _validationDelay;
        [SerializeField]
        private Values.FloatValueRef _resetDelay;

        private float _delta;
        private float _delay;
        private float _reset;


        protected override void Activate(TutorialStateContext context)
        {
            _delay = -1f;
            _reset = -1f;
        }

        protected override void Deactivate(TutorialStateContext context)
        {
            _delay = -1f;
            _reset = -1f;
        }

        protected override void UpdateController(TutorialStateContext context)
        {
            // Evaluate has no delta of its own and adds the one stored here, so it always uses the
            // time from the latest controller update.
            _delta = TimeUtilities.DeltaTime(_deltaTime);
            if (_delay >= _validationDelay)
            {
                context.RequestValidate();
                return;
            }

            // Evaluate sets _reset to -1 on every call, so this branch restarts the idle timer
            // whenever the condition was evaluated since the last update.
            if (_reset < 0f)
            {
                _reset = 0f;
                return;
            }

            // Idle for the reset delay, so the accumulated progress is dropped. For example, with
            // a reset delay of 0.5 and frames of 0.2, the idle timer goes 0, 0.2, 0.4, 0.6 before
            // the clear happens.
            if (_reset >= _resetDelay)
            {
                _delay = -1f;
                _reset = -1f;
            }

            _reset += _delta;
        }

        /// <summary>
        /// The first call only starts the counter at 0, and later calls add the stored delta. With
        /// a validation delay of 1 and a delta of 0.5, the calls return false, false, false and
        /// then true.
        /// </summary>
        public bool Evaluate()
        {
            _reset = -1f;

            if (_delay >= _validationDelay)
            {
                return true;
            }

            if (_delay < 0f)
            {
                _delay = 0f;
                return false;
            }

            _delay += _delta;
            return false;
        }
    }
}
