// Stand-in for Unity's Input System: actions with ids, action maps, controls and action
// references, without devices.
using System;

namespace UnityEngine.InputSystem
{
    public sealed class InputAction
    {
        public InputAction(string name = null)
        {
            this.name = name;
            id = Guid.NewGuid();
        }

        public string name { get; }
        public Guid id { get; }
        public InputActionMap actionMap { get; internal set; }
    }

    public sealed class InputActionMap
    {
        public InputActionMap(string name = null) => this.name = name;

        public string name { get; }

        public bool Contains(InputAction action) => action != null && action.actionMap == this;
    }

    public static class InputActionSetupExtensions
    {
        public static InputAction AddAction(this InputActionMap map, string name) => new InputAction(name) { actionMap = map };
    }

    public abstract class InputControl { }

    public class InputActionReference : ScriptableObject
    {
        private InputAction _action;

        public InputAction action => _action;

        /// <summary>
        /// Unity's Create gives null for a null action and throws for one outside an input action
        /// asset; this stub wraps any action, null included.
        /// </summary>
        public static InputActionReference Create(InputAction action)
        {
            var reference = CreateInstance<InputActionReference>();
            reference._action = action;
            return reference;
        }
    }
}
