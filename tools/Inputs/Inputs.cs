using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;
using Values;

namespace Rentetor.Tools.Inputs
{
    /// <summary>
    /// Vetoes input actions while registered with ActionConflictResolver.
    /// </summary>
    public interface IActionConflictResolver
    {
        bool IsValid(InputAction action);
        bool IsControlValid(InputAction action, InputControl activeControl);
        bool TryGetValidAction(InputControl control, out InputAction action);
    }

    /// <summary>
    /// The game's input code asks IsValid before it acts on an action: it is allowed only when
    /// every registered resolver lets it.
    /// </summary>
    public static class ActionConflictResolver
    {
        private static readonly List<IActionConflictResolver> Resolvers = new List<IActionConflictResolver>();

        public static void AddResolver(IActionConflictResolver resolver) => Resolvers.AddNotNullNoDuplicate(resolver);

        public static void RemoveResolver(IActionConflictResolver resolver) => Resolvers.Remove(resolver);

        public static bool IsValid(InputAction action) => Resolvers.TrueForAll(resolver => resolver.IsValid(action));
    }

    public class InputActionMapValue : RentetorScriptableObject
    {
        [SerializeField] private InputActionMap _map;

        public bool Contains(InputAction action) => _map != null && _map.Contains(action);
    }

    public class InputActionListValue : ListValue<InputActionReference> { }
}
