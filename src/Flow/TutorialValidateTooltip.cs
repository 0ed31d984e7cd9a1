/*
 * Step condition that passes once a tutorial's tooltip, found in the tooltip list, is no longer
 * spawned by the factory. On each update it checks the context's tutorial and requests validation
 * when the check passes.
 */
using Rentetor.Tools.Condition;
using Rentetor.Tools.Extensions;
using Rentetor.Tools.FSM;
using UnityEngine;

namespace Rentetor.Tools.Tutorials.Flow
{
    [CreateAssetMenu(
        menuName = "Rentetor/Tutorials/" + nameof(TutorialValidateTooltip),
        fileName = "TutorialValidateTooltip.condition.asset")]
    internal class TutorialValidateTooltip : TutorialValidatorCondition, ICondition<Tutorial>
    {
        [SerializeField]
        private TutorialFactory _factory;
        [SerializeField]
        private TutorialReference _tutorial;

        [SerializeField]
        private TutorialTooltipList _table;

        public bool Evaluate(Tutorial tutorial)
        {
            // A tutorial with no tooltip in the list never passes.
            if (!_table.SafeGetValue().TryGetValue(tutorial, out TutorialConditionalTooltip item)) return false;
            return !_factory.IsSpawned(item);
        }
        
        /// <summary>
        /// Without a context, this checks the tutorial held by the reference.
        /// </summary>
        public override bool Evaluate() => Evaluate(_tutorial.SafeGetObject());
        protected override void UpdateController(TutorialStateContext context)
        {
            var tuto = context?.Tutorial?.Tutorial;
            if (Evaluate(tuto))
            {
                context.RequestValidate();
            }
        }
    }
}
