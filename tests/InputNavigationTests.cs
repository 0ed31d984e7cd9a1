/*
 * Checks two tutorial proxies that act only while state A of a running machine is active. One is
 * an input action locker, read through ActionConflictResolver.IsValid; the other is a navigable
 * override, read through a NavigationContext registered with the manager. Run installs a proxy on
 * A and starts the machine, and EndStep takes the one A-to-B transition. The asserts before and
 * after EndStep show the proxy's effect starting and ending.
 */
using System.Collections.Generic;
using System.Linq;
using Rentetor.Tools.FSM;
using Rentetor.Tools.Inputs;
using Rentetor.Tools.Navigation;
using Rentetor.Tools.Tutorials.Flow;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;
using static Rentetor.Tools.Tutorials.Tests.Host;

namespace Rentetor.Tools.Tutorials.Tests
{
    /// <summary>
    /// Jobs 10 and 11: a proxy of a tutorial step on state A of a running machine, which the game
    /// ends by moving to B.
    /// </summary>
    public class InputNavigationTests
    {
        private readonly State _a = Asset<State>("A");
        private readonly State _b = Asset<State>("B");
        private readonly Transition _end;
        private readonly FiniteStateMachine _fsm;
        private readonly InputActionMap _game = new InputActionMap("Game");
        private readonly InputActionMap _ui = new InputActionMap("UI");
        private readonly NavigationManager _manager = Asset<NavigationManager>("Manager");
        private readonly NavigableReference _reference = Asset<NavigableReference>("Reference");
        private readonly NavigableReference _provider = Asset<NavigableReference>("Provider");

        public InputNavigationTests()
        {
            NewScene();
            _end = Asset<Transition>("End", ("_from", _a), ("_to", _b));
            _fsm = Asset<FiniteStateMachine>("FSM", ("_states", List(_a, _b)), ("_transitions", List(_end)));
        }

        [Fact]
        public void LockedMapIsRefusedDuringTheStepOnly()
        {
            var (jump, submit) = (_game.AddAction("Jump"), _ui.AddAction("Submit"));
            // With include false, the listed Game map is locked, so Jump is refused and UI's
            // Submit passes until the step ends.
            Run(Locker(false, _game));
            Assert.False(ActionConflictResolver.IsValid(jump));
            Assert.True(ActionConflictResolver.IsValid(submit));
            EndStep();
            Assert.True(ActionConflictResolver.IsValid(jump));
        }

        [Fact]
        public void IncludedMapsAndActionsAllowAnyOfThem()
        {
            var (jump, attack, submit, cancel) = (_game.AddAction("Jump"), _game.AddAction("Attack"), _ui.AddAction("Submit"), _ui.AddAction("Cancel"));
            var back = new InputActionMap("Menu").AddAction("Back");
            Run(Fill(Locker(true), ("_list", Actions(jump, attack))));
            Assert.True(ActionConflictResolver.IsValid(jump));
            Assert.True(ActionConflictResolver.IsValid(attack));
            Assert.False(ActionConflictResolver.IsValid(submit));

            // NewScene tears down the scene objects, the earlier runner among them, before the
            // next locker runs.
            NewScene();
            Run(Locker(true, _game, _ui));
            Assert.True(ActionConflictResolver.IsValid(jump));
            Assert.True(ActionConflictResolver.IsValid(submit));
            Assert.False(ActionConflictResolver.IsValid(back));

            NewScene();
            // With both the UI map and a list of Submit plus a null entry, only Submit is expected
            // to pass. Cancel is refused although UI is included, and the null entry must not
            // throw.
            Run(Fill(Locker(true, _ui), ("_list", Actions(submit, null))));
            Assert.True(ActionConflictResolver.IsValid(submit));
            Assert.False(ActionConflictResolver.IsValid(cancel));
            Assert.False(ActionConflictResolver.IsValid(jump));
        }

        [Fact]
        public void ReferenceIsReplacedByTheProviderDuringTheStep()
        {
            var (root, button, hint) = (Nav("Root"), Nav("Button"), Nav("Hint"));
            var context = Context(root, button);
            // The reference is Button and the provider is Hint. During the step, the context holds
            // Hint and not Button, and selecting Button does not bring it back.
            Run(Override(button, hint));
            Assert.True(context.Contains(hint));
            Assert.False(context.Contains(button));
            context.Select(button);
            Assert.False(context.Contains(button));
            EndStep();
            // After the step, Hint is gone and Button is back on top of Root, read top first.
            Assert.Equal(new INavigable[] { button, root }, Stack(context));
        }

        [Fact]
        public void ProviderGoesUnderAStackWithoutTheReference()
        {
            var (root, menu, hint) = (Nav("Root"), Nav("Menu"), Nav("Hint"));
            var context = Context(root, menu);
            // The reference is a Button the context never held, so Hint is expected at the bottom,
            // under Root, rather than in any slot.
            Run(Override(Nav("Button"), hint));
            Assert.Equal(new INavigable[] { menu, root, hint }, Stack(context));
        }

        [Fact]
        public void ForcedOverrideWithoutAContextLogsAnError()
        {
            var errors = 0;
            Application.LogCallback count = (_, _, type) => errors += type == LogType.Error ? 1 : 0;
            Application.logMessageReceived += count;
            // No context is registered here. Across the step's start with a null reference, a
            // change during the step and one after it, exactly one error is expected.
            Run(Override(null, Nav("Hint")));
            _reference.SetValue(Nav("Button"));
            EndStep();
            _reference.SetValue(Nav("Other"));
            // Removed before the assert so the handler does not stay on the static event for later
            // tests.
            Application.logMessageReceived -= count;
            Assert.Equal(1, errors);
        }

        /************************************************/

        private class Navigable : ANavigable { }

        private static Navigable Nav(string name) => new GameObject(name).AddComponent<Navigable>();

        /// <summary>
        /// Puts the proxy on state A as its step's only one and starts the machine in the scene.
        /// </summary>
        private void Run(TutorialStateProxy proxy)
        {
            // A new Step each call and a null factory, for which StepController makes an empty
            // TutorialFactory that lets every tutorial run.
            Fill(_a, ("_controllers[0]", StepController(Asset<Tutorial>("Step"), null, proxy)));
            StartMachine(_fsm);
        }

        /// <summary>
        /// Asserting the request makes a refused transition fail the test instead of leaving the
        /// step running.
        /// </summary>
        private void EndStep() => Assert.True(_fsm.TryRequestTransition(_end));

        private static TutorialInputActionLocker Locker(bool include, params InputActionMap[] maps) =>
            Asset<TutorialInputActionLocker>("Locker", ("_include", include),
                ("_maps", maps.Select(map => Asset<InputActionMapValue>(map.name, ("_map", map))).ToList()));

        /// <summary>
        /// In the stub, a null action still yields a reference, one whose action is null.
        /// </summary>
        private static InputActionListValue Actions(params InputAction[] actions) =>
            Asset<InputActionListValue>("List", ("_value", actions.Select(InputActionReference.Create).ToList()));

        /// <summary>
        /// A context the game has registered, holding the navigables from bottom to top.
        /// </summary>
        private NavigationContext Context(params INavigable[] stack)
        {
            var context = new NavigationContext();
            foreach (var navigable in stack) context.Push(navigable);
            _manager.RegisterContext(context, true);
            return context;
        }

        /// <summary>
        /// The context's stack from the top, read by emptying it.
        /// </summary>
        private static List<INavigable> Stack(NavigationContext context)
        {
            var stack = new List<INavigable>();
            // Pops until Pop gives null, so the list is top first and the context ends empty; read
            // it once, at the end of a test.
            for (context.Pop(out var top); top != null; context.Pop(out top)) stack.Add(top);
            return stack;
        }

        private TutorialOverrideNavigableState Override(ANavigable reference, ANavigable provider)
        {
            _reference.SetValue(reference);
            _provider.SetValue(provider);
            return Asset<TutorialOverrideNavigableState>("Override", ("_manager", _manager), ("_reference", _reference), ("_provider", _provider));
        }
    }
}
