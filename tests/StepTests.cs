/*
 * Tests a tutorial step controller placed on state A of a three-state machine, together with its
 * proxies: delays, transition conditions, reference conditions, a chain, and the flows run by a
 * tutorial perform table. Each test builds its proxies, Run puts them on A and starts the machine,
 * and then the test passes frames and sets values before checking the current state or transition.
 * Move, Delay, InState and Watch build the pieces. Perform instead swaps the flows of A to B and B
 * to C for one that waits on a Wait processor until the test sets Done.
 */
using System.Collections;
using Rentetor.Tools.FSM;
using Rentetor.Tools.Tutorials.Flow;
using UnityEngine;
using Values;
using Xunit;
using static Rentetor.Tools.Tutorials.Tests.Host;
using ValueCondition = Rentetor.Tools.Tutorials.Flow.TutorialReferenceCondition<Rentetor.Tools.Tutorials.Tutorial, Rentetor.Tools.Tutorials.TutorialReference>;

namespace Rentetor.Tools.Tutorials.Tests
{
    /// <summary>
    /// Jobs 6 to 9: a tutorial step on state A of a running machine (A to B is its next state).
    /// </summary>
    public class StepTests
    {
        /// <summary>
        /// Good is the only value the reference conditions accept; Bad stands for any other
        /// tutorial.
        /// </summary>
        private readonly Tutorial _step = Asset<Tutorial>("Step");
        private readonly Tutorial _good = Asset<Tutorial>("Good");
        private readonly Tutorial _bad = Asset<Tutorial>("Bad");
        private readonly TutorialReference _value = Asset<TutorialReference>("Value");
        private readonly State _a = Asset<State>("A");
        private readonly State _b = Asset<State>("B");
        private readonly State _c = Asset<State>("C");
        /// <summary>
        /// AB is listed before AC, so it is the first transition out of A and the one
        /// TryRequestNextState picks.
        /// </summary>
        private readonly Transition _ab;
        private readonly Transition _ac;
        private readonly Transition _bc;
        private readonly FiniteStateMachine _fsm;

        public StepTests()
        {
            NewScene();
            (_ab, _ac, _bc) = (Move(_a, _b), Move(_a, _c), Move(_b, _c));
            _fsm = Asset<FiniteStateMachine>("FSM", ("_states", List(_a, _b, _c)), ("_transitions", List(_ab, _ac, _bc)));
        }

        [Fact]
        public void DelayedStepMovesToTheNextState()
        {
            Run(null, Delay(1f), InState(_a));
            // Five frames of 0.25 do not clear the one-second delay; the sixth does.
            Frames(5, 0.25f);
            Assert.Same(_a, _fsm.CurrentState);
            Frames(1, 0.25f);
            Assert.Same(_b, _fsm.CurrentState);
        }

        [Fact]
        public void RejectedTutorialActivatesNothing()
        {
            // With the main scene set to Elsewhere, the factory rejects the tutorial and the step
            // never moves the machine.
            var computer = Asset<TutorialSkipConditionComputer>("Skip", ("_mainScene._sceneName", "Elsewhere"));
            Run(Asset<TutorialFactory>("Factory", ("_conditionComputers[0]", computer)), InState(_a));
            Frames(3);
            Assert.Same(_a, _fsm.CurrentState);
        }

        [Fact]
        public void FailingProxyKeepsTheStateUntilItPasses()
        {
            _value.SetValue(_bad);
            // Both proxies must pass. InState holds from the start, so only Watch keeps the step
            // on A.
            Run(null, InState(_a), Watch());
            Frames(5);
            Assert.Same(_a, _fsm.CurrentState);
            _value.SetValue(_good);
            Frames(1);
            Assert.Same(_b, _fsm.CurrentState);
        }

        [Fact]
        public void ValueConditionWithoutAMachineValidatesTheStep()
        {
            _value.SetValue(_bad);
            // No _fsm is set, so this condition only gates the step and holds no transition; it
            // passes once the value turns Good.
            Run(null, Asset<ValueCondition>("Pick", ("_reference", _value), ("_entries", List(_good))));
            Frames(1);
            _value.SetValue(_good);
            Frames(1);
            Assert.Same(_b, _fsm.CurrentState);
        }

        [Fact]
        public void DelayProgressIsDroppedAfterTheResetDelay()
        {
            _value.SetValue(_good);
            // Trace: Good for four frames builds progress, then four 0.25 frames of Bad outlast
            // the 0.5 reset delay and drop that progress. The Good that follows needs a fresh run
            // of frames: three are not enough, and the fourth moves the machine to B.
            Run(null, Watch(), InState(_a), Delay(1f, 0.5f));
            Frames(4, 0.25f);
            _value.SetValue(_bad);
            Frames(4, 0.25f);
            _value.SetValue(_good);
            Frames(3, 0.25f);
            Assert.Same(_a, _fsm.CurrentState);
            Frames(1, 0.25f);
            Assert.Same(_b, _fsm.CurrentState);
        }

        [Fact]
        public void LockedReferenceKeepsItsPassingValueDuringTheStep()
        {
            _value.SetValue(_bad);
            // Delay(100) keeps the step active for the whole test. The lock clears the failing Bad
            // at once, and after Good passes it keeps Good by undoing the later Bad.
            Run(null, Fill(Watch(), ("_lockReference", true)), Delay(100f));
            Assert.Null(_value.GetValue);
            _value.SetValue(_good);
            Frames(1);
            _value.SetValue(_bad);
            Frames(1);
            Assert.Same(_good, _value.GetValue);

            // Taking AB ends the step on A, and the lock with it, so Bad is kept again.
            Assert.True(_fsm.TryRequestTransition(_ab));
            _value.SetValue(_bad);
            Frames(1);
            Assert.Same(_bad, _value.GetValue);
        }

        [Fact]
        public void LockedIntReferencePassesOnItsFirstPassingValue()
        {
            var coins = Asset<IntValue>("Coins");
            // The int reference is locked too: 5 is not an entry and is undone to the default 0,
            // while 10 passes and the step moves on.
            Run(null, Asset<TutorialReferenceCondition<int, IntValue>>("Paid",
                ("_fsm", _fsm), ("_reference", coins), ("_entries", List(10)), ("_lockReference", true)));
            coins.SetValue(5);
            Frames(1);
            Assert.Equal(0, coins.GetValue);
            coins.SetValue(10);
            Frames(1);
            Assert.Same(_b, _fsm.CurrentState);
        }

        [Fact]
        public void HeldGameTransitionGoesThroughOnceTheConditionPasses()
        {
            _value.SetValue(_bad);
            // _includeTo with C holds every transition into C while Watch fails.
            Run(null, Fill(Watch(), ("_includeTo", true), ("_to", List(_c))));
            // The refused request is kept as the machine's pending one, and the frame after Good
            // is set the retry goes through without a second request.
            Assert.False(_fsm.TryRequestTransition(_ac));
            Frames(3);
            _value.SetValue(_good);
            Assert.Same(_a, _fsm.CurrentState);
            Frames(1);
            Assert.Same(_c, _fsm.CurrentState);
        }

        [Fact]
        public void TransitionOutsideTheFiltersIsNotHeldAndTheEndedStepHoldsNothing()
        {
            // InState with no states never validates, so the step stays active, and the filter
            // holds only AC and BC.
            Run(null, Fill(InState(), ("_transitions", List(_ac, _bc))));
            // AC is held and kept pending. AB passes the filter, and when it ends the machine
            // retries AC from B, which fails on its From state and is dropped. BC then passes
            // because the step on A has ended.
            Assert.False(_fsm.TryRequestTransition(_ac));
            Assert.True(_fsm.TryRequestTransition(_ab));
            Assert.True(_fsm.TryRequestTransition(_bc));
            Assert.Same(_c, _fsm.CurrentState);
        }

        [Fact]
        public void ChainWalksItsStepsToTheEnd()
        {
            var (s1, s2, s3) = (Asset<Tutorial>("S1"), Asset<Tutorial>("S2"), Asset<Tutorial>("S3"));
            var next = Asset<TutorialReference>("Next");
            // A loop from A to A whose flow moves the chain one step on each request: the
            // reference is set to the current step and next to the following one, or to null after
            // S3.
            var loop = Move(_a, _a, Asset<TutorialChainRequestNextStep>("Chain",
                ("_chain", Asset<TutorialChainSheet>("Sheet", ("_steps", List(s1, s2, s3)))),
                ("_previousStep._reference", _value), ("_newStep", _value), ("_nextStep", next)));
            Run(null);
            // No frames pass, so each transition's flow finishes inside TryRequestTransition.
            foreach (var (now, then) in new (Tutorial, Tutorial)[] { (s1, s2), (s2, s3), (s3, null) })
            {
                Assert.True(_fsm.TryRequestTransition(loop));
                Assert.Same(now, _value.GetValue);
                Assert.Same(then, next.GetValue);
            }
        }

        [Fact]
        public void TutorialFlowIsRunAndWaitedOn()
        {
            var inner = Perform();
            _value.SetValue(_good);
            // Good maps to the Wait, so the transition stays current until Done is set.
            Assert.True(_fsm.TryRequestTransition(_ab));
            Frames(3);
            Assert.Same(_ab, _fsm.CurrentTransition);
            inner.Done = true;
            Frames(1);
            Assert.Same(_b, _fsm.CurrentState);
        }

        [Fact]
        public void NoTutorialOrNoEntryAddsNoWait()
        {
            // _value is still null here, so A to B adds no wait. Bad has no table entry, so B to C
            // adds none either, and both transitions finish inside the request.
            Perform();
            Assert.True(_fsm.TryRequestTransition(_ab));
            Assert.Same(_b, _fsm.CurrentState);
            _value.SetValue(_bad);
            Assert.True(_fsm.TryRequestTransition(_bc));
            Assert.Same(_c, _fsm.CurrentState);
        }

        /************************************************/

        private class Wait : FlowPostProcessor
        {
            public bool Done;

            protected override bool PostProcess(out IEnumerator postProcess)
            {
                postProcess = Until();
                return true;
            }

            private IEnumerator Until()
            {
                while (!Done) yield return null;
            }
        }

        /// <summary>
        /// Named from and to, as AB for A to B; the given processors become the transition's whole
        /// flow.
        /// </summary>
        private static Transition Move(State from, State to, params FlowPostProcessor[] flow) =>
            Asset<Transition>(from.name + to.name, ("_from", from), ("_to", to), ("_flowPostProcess._processors", List(flow)));

        /// <summary>
        /// Puts the step's proxies on state A and starts the machine in the scene.
        /// </summary>
        private void Run(TutorialFactory factory, params TutorialStateProxy[] proxies)
        {
            // The controller goes in A's first slot, and a null factory is passed on as it is.
            Fill(_a, ("_controllers[0]", StepController(_step, factory, proxies)));
            StartMachine(_fsm);
        }

        /// <summary>
        /// Runs the tutorial flow table's entry for Good (a Wait) in the flows of A to B and B to C.
        /// </summary>
        private Wait Perform()
        {
            var inner = Asset<Wait>("Wait");
            // One entry: Good maps to a flow holding only inner.
            var table = Asset<TutorialPerformFlowTable>("Flows", ("_entries[0]._key", _good), ("_entries[0]._value._processors", List<FlowPostProcessor>(inner)));
            var perform = Asset<TutorialPerformFlowPostProcessor>("Perform", ("_reference", _value), ("_processTable", table));
            // Replaces the whole flow of both transitions with the perform processor.
            foreach (var transition in new[] { _ab, _bc }) Fill(transition, ("_flowPostProcess._processors", List<FlowPostProcessor>(perform)));
            Run(null);
            return inner;
        }

        /// <summary>
        /// The reset delay defaults to 0.
        /// </summary>
        private static TutorialDelayValidator Delay(float delay, float reset = 0f) =>
            Asset<TutorialDelayValidator>("Delay", ("_validationDelay._value", delay), ("_resetDelay._value", reset));

        /// <summary>
        /// Validates while the machine is in (or moving to) one of the states.
        /// </summary>
        private TutorialTransitionCondition InState(params State[] valid) =>
            Asset<TutorialTransitionCondition>("InState", ("_fsm", _fsm), ("_includeValid", true), ("_valid", List(valid)));

        /// <summary>
        /// Passes while the value is Good; with its default filters it holds every transition.
        /// </summary>
        private ValueCondition Watch() => Asset<ValueCondition>("Watch", ("_fsm", _fsm), ("_reference", _value), ("_entries", List(_good)));
    }
}
