using System.Collections.Generic;
using Rentetor.Tools.Extensions;
using Rentetor.Tools.Inputs;
using Rentetor.Tools.Values;
using UnityEngine;
using UnityEngine.InputSystem;

namespace Rentetor.Tools.Tutorials.Flow
{
    [CreateAssetMenu(fileName = "TutorialInputActionLocker.lockInput.asset", menuName = Tutorial.MenuName + "TutorialInputActionLocker")]
    internal class TutorialInputActionLocker : TutorialStateProxy, IActionConflictResolver
    {
        [SerializeField]
        private bool _include;

        [SerializeField]
        private List<InputActionMapValue> _maps;

        [SerializeField]
        private InputActionListValue _list;

        
        protected override void Activate(TutorialStateContext context)
        {
            ActionConflictResolver.AddResolver(this);
        }

        protected override void Deactivate(TutorialStateContext context)
        {
            ActionConflictResolver.RemoveResolver(this);
        }

        protected override void UpdateController(TutorialStateContext context)
        { }


        /// <summary>
        /// Actions rejected here are blocked while the tutorial state is active.
        /// </summary>
        public bool IsValid(InputAction action)
        {
            return Evaluate(action);
        }

        public bool IsControlValid(InputAction action, InputControl activeControl)
        {
            return true;
        }

        public bool TryGetValidAction(InputControl control, out InputAction action)
        {
            action = null;
            return false;
        }


        /// <summary>
        /// With _include true, the action must be in one of the maps and be one of the listed
        /// actions; with false, it must be in none. An empty map list and an empty action list
        /// accept every action.
        /// </summary>
        private bool Evaluate(InputAction action)
        {
            var inMaps = _maps.Exists(map => map.Contains(action));
            if (_include ? _maps.Count > 0 && !inMaps : inMaps)
            {
                return false;
            }

            var id = action.id;
            var list = _list.SafeGetValue();
            // A missing or null reference falls back to Guid.Empty, which no real action id
            // equals.
            var listed = list != null && list.Exists(actionReference => (actionReference.Safe()?.action?.id ?? System.Guid.Empty) == id);
            return _include ? list.IsNullOrEmpty() || listed : !listed;
        }
    }
}
