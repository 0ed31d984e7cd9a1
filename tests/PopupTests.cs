/*
 * Tests conditional tutorial popups end to end. A factory, built from a shared save, table and
 * popup reference, decides whether a popup may run and marks its tutorial completed. A flow
 * post-processor on a state-machine transition runs the popup while a popup view shows each page.
 * RunFlow builds the view and the machine, records what the view shows whenever the reference
 * changes, and checks that the transition finished with the reference cleared. The other tests
 * call the factory or the processors directly and then check the save.
 */
using System.Collections.Generic;
using Rentetor.Helpers.Coroutines;
using Rentetor.Tools.FSM;
using Rentetor.Tools.Tutorials.Flow;
using Rentetor.Tools.ValueTarget;
using UnityEngine;
using Xunit;
using static Rentetor.Tools.Tutorials.Tests.Host;

namespace Rentetor.Tools.Tutorials.Tests
{
    /// <summary>
    /// Conditional popups run from a transition's flow and shown on the popup view.
    /// </summary>
    public class PopupTests
    {
        /// <summary>
        /// The same _save feeds both the condition computer and the validate processor, and
        /// _reference is what the factory's popups are set on and what the view and listeners read.
        /// </summary>
        private readonly Tutorial _tutorial = Asset<Tutorial>("Welcome");
        private readonly TutorialSaveData _save = Asset<TutorialSaveData>("Save");
        private readonly TutorialPopupReference _reference = Asset<TutorialPopupReference>("Popup");
        private readonly TutorialFactory _factory;

        public PopupTests()
        {
            NewScene();
            // The table lists only _tutorial, and the tests below check that tutorial's completion
            // flag in _save.
            var table = Asset<TutorialTable>("FTE", ("_entries", List(_tutorial)));
            // The computer refuses a tutorial already completed in _save, as the second test's
            // last assert shows; the Validate postprocessor marks it completed once its popups
            // have run, as the first test shows.
            _factory = Asset<TutorialFactory>("Factory",
                ("_tutorialReference", _reference),
                ("_conditionComputers[0]", Asset<FirstTimeEventTutorialConditionComputer>("Computer", ("_save", _save), ("_table", table))),
                ("_popupPostprocessors[0]", Asset<FirstTimeEventValidateTutorialProcessor>("Validate", ("_save", _save), ("_table", table))));
        }

        /// <summary>
        /// Every text is derived from the title and the sprite is named after it, so page One
        /// records as One|One header|One content|One footer|One.
        /// </summary>
        private static TutorialPopupAsset Page(string title) => Asset<TutorialPopupAsset>(title,
            ("_title._text", title), ("_header._text", title + " header"), ("_content._text", title + " content"),
            ("_footer._text", title + " footer"), ("_imageSprite", new Sprite { name = title }));

        private TutorialConditionalPopup Popup(params TutorialPopupAsset[] pages) =>
            Asset<TutorialConditionalPopup>("Conditional", ("_tutorial", _tutorial), ("_popups", List(pages)));

        /// <summary>
        /// Adds the component to the view's host and assigns it to the named field of the view.
        /// </summary>
        private static T Target<T>(GameObject host, TutorialPopupView view, string field) where T : Component
        {
            var target = host.AddComponent<T>();
            Fill(view, (field, target));
            return target;
        }

        /// <summary>
        /// The view's text each time the reference changes, while a machine takes a transition
        /// whose flow holds the popup processor.
        /// </summary>
        private List<string> RunFlow(TutorialConditionalPopup popup)
        {
            // The host stays inactive while its fields are filled, so the view is enabled only
            // after its reference and all five targets are in place.
            var host = new GameObject("Popup view");
            host.SetActive(false);
            var view = host.AddComponent<TutorialPopupView>();
            Fill(view, ("_tutorialPopup._reference", _reference));
            var title = Target<LocalizeStringValueTarget>(host, view, "_title");
            var header = Target<LocalizeStringValueTarget>(host, view, "_header");
            var content = Target<LocalizeStringValueTarget>(host, view, "_content");
            var footer = Target<LocalizeStringValueTarget>(host, view, "_bottom");
            var image = Target<SpriteTarget>(host, view, "_image");
            host.SetActive(true);

            var shown = new List<string>();
            // Registered with true. Only non-null values are recorded, so the clearing at the end
            // adds nothing and each entry is one page as the view showed it.
            _reference.Listen(this, () =>
            {
                if (_reference.GetValue != null) shown.Add($"{title.Value}|{header.Value}|{content.Value}|{footer.Value}|{image.Value.name}");
            }, true);

            // The popup processor is the only entry in the Menu to Game transition's flow, so the
            // popups run while the machine is between the two states.
            var processor = Asset<TutorialPopupFlowPostProcessor>("Popups", ("_factory", _factory), ("_tutorials", List(popup)));
            var from = Asset<State>("Menu");
            var to = Asset<State>("Game");
            var transition = Asset<Transition>("Play", ("_from", from), ("_to", to), ("_flowPostProcess._processors[0]", processor));
            var machine = Asset<FiniteStateMachine>("Screens", ("_states", List(from, to)), ("_transitions", List(transition)));
            StartMachine(machine);

            Frames(1);
            Assert.True(machine.TryRequestTransition(transition));
            Frames(2);
            Assert.Same(to, machine.CurrentState);
            // Ending in Game with the reference null shows that the flow finished with no page
            // left on the view.
            Assert.Null(_reference.GetValue);
            return shown;
        }

        [Fact]
        public void FlowShowsEachPageOnceThenMarksTheTutorialCompleted()
        {
            var popup = Popup(Page("One"), Page("Two"));

            Assert.Equal(new[]
            {
                "One|One header|One content|One footer|One",
                "Two|Two header|Two content|Two footer|Two",
            }, RunFlow(popup));
            // Set by the Validate postprocessor after both pages ran.
            Assert.True(_save.GetIsCompletedFTE(_tutorial.UniqueId));
        }

        [Fact]
        public void FailingConditionOrComputerShowsNothing()
        {
            var popup = Popup(Page("One"));
            // Adds a condition on a BoolValue asset left at its default, which the test expects to
            // refuse.
            Fill(popup, ("_conditions[0]", Asset<BoolValueTutorialCondition>("Never", ("_value", Asset<global::Values.BoolValue>("Off")))));

            // A refused popup gives false with a null routine, and RunFlow then records nothing.
            Assert.False(_factory.TryGetTutorialPopupProcess(popup, out var routine));
            Assert.Null(routine);
            Assert.Empty(RunFlow(popup));

            // Once the tutorial is completed, the computer refuses even a new popup that has no
            // condition.
            _save.SetCompletedFTE(_tutorial.UniqueId);
            Assert.False(_factory.TryGetTutorialPopupProcess(Popup(Page("Two")), out _));
        }

        [Fact]
        public void EditorAddAndRemoveChangeTheNextRun()
        {
            var one = Page("One");
            var two = Page("Two");
            var popup = Popup(one);
            // Adding two a second time still leaves one copy, and removing one leaves two as the
            // only page; a duplicate would show up as a second two in the list.
            popup.EditorAdd(_tutorial, two);
            popup.EditorAdd(_tutorial, two);
            popup.EditorRemove(one);
            var shown = new List<TutorialPopupAsset>();
            // Unlike RunFlow, this listener also records nulls, so the expected list ends with the
            // cleared reference.
            _reference.Listen(this, () => shown.Add(_reference.GetValue), true);

            Assert.True(_factory.TryGetTutorialPopupProcess(popup, out var routine));
            // No view is built here and no frame passes; the list is checked right after the
            // routine starts.
            CoroutineHelper.StartCoroutine(routine);

            Assert.Equal(new[] { two, null }, shown);
        }

        [Fact]
        public void FlowProcessorMarksAtOnceWithoutWaiting()
        {
            // Given the save and the entry list directly, not through the factory.
            var processor = Asset<FirstTimeEventValidateTutorialFlowProcessor>("Mark", ("_save", _save), ("_entries", List(_tutorial)));

            // Returns false with no routine, because the tutorial is marked completed inside
            // Process itself and there is nothing to wait on.
            Assert.False(processor.Process(out var routine));
            Assert.Null(routine);
            Assert.True(_save.GetIsCompletedFTE(_tutorial.UniqueId));
        }
    }
}
