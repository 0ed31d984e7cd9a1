using System.Linq;
using Rentetor.Tools.FSM;
using Rentetor.Tools.GUI;
using Rentetor.Tools.Tutorials.Flow;
using Rentetor.Tools.ValueTarget;
using UnityEngine;
using UnityEngine.EventSystems;
using Values;
using Xunit;
using static Rentetor.Tools.Tutorials.Tests.Host;

namespace Rentetor.Tools.Tutorials.Tests
{
    /// <summary>
    /// Jobs 5 and 12: tooltips pushed and triggered by a step or a flow, spawned beside the target
    /// rect the step registers, validated, popped.
    /// </summary>
    public class TooltipTests
    {
        /// <summary>
        /// The target's world rect, and where the default layout puts a 160x60 box beside it: its
        /// pivot (0, 1) at the target's relative point (1, 0), plus 100 to the right.
        /// </summary>
        private static readonly Rect Target = new Rect(100, 200, 80, 40);
        /// <summary>
        /// The relative point (1, 0) of the target is (180, 200); 180 + 100 gives x = 280, and a
        /// 60-high box whose top is at 200 starts at y = 140.
        /// </summary>
        private static readonly Rect Beside = new Rect(280, 140, 160, 60);

        private readonly Tutorial _intro = Asset<Tutorial>("Intro");
        private readonly TutorialSaveData _save = Asset<TutorialSaveData>("Save");
        private readonly BoolValue _ready = Asset<BoolValue>("Ready");
        private readonly BoolValue _done = Asset<BoolValue>("Done");
        private readonly RectProviderReference _targetReference = Asset<RectProviderReference>("MapRect");
        private readonly TutorialFactory _factory;
        private readonly TutorialConditionalTooltip _tooltip;
        private readonly TutorialTooltipList _list;
        private readonly RectTransform _target;
        private readonly TutorialTooltipSpawner _spawner;
        private readonly State _step = Asset<State>("Step");
        private readonly State _next = Asset<State>("Next");
        private readonly Transition _enter;
        private readonly Transition _leave;
        private readonly FiniteStateMachine _machine;

        /// <summary>
        /// The spawner, the target and a machine whose Step state pushes and triggers the tooltip.
        /// </summary>
        public TooltipTests()
        {
            NewScene();
            // Ready starts true, so the trigger condition passes unless a test clears it.
            _ready.SetValue(true);
            var table = Asset<TutorialTable>("Table", ("_entries", List(_intro)));
            // The computer and the validate processor share one save and one table, so a validated
            // tooltip marks Intro completed in that save.
            _factory = Asset<TutorialFactory>("Factory",
                ("_conditionComputers[0]", Asset<FirstTimeEventTutorialConditionComputer>("FTE", ("_save", _save), ("_table", table))),
                ("_tooltipValidatePostprocessors[0]", Asset<FirstTimeEventValidateTutorialProcessor>("Saved", ("_save", _save), ("_table", table))));
            // With _canSkip set, a click on the item validates the tooltip.
            _tooltip = Asset<TutorialConditionalTooltip>("IntroTooltip", ("_tutorial", _intro), ("_target", _targetReference), ("_canSkip", true),
                ("_tooltip", Asset<TutorialTooltipAsset>("Intro.tooltip", ("_title._text", "Welcome"), ("_content._text", "Click the map"))),
                ("_triggerConditions[0]", Asset<BoolValueTutorialCondition>("IsReady", ("_value", _ready))),
                ("_validateConditions[0]", Asset<BoolValueTutorialCondition>("IsDone", ("_value", _done))));
            _list = Asset<TutorialTooltipList>("Tooltips", ("_value", List(_tooltip)));
            _target = Ui("Map", null);
            _target.ApplyWorldRect(Target);

            var prefab = new GameObject("Tooltip", typeof(RectTransform));
            // The prefab is kept inactive so its components don't wake before Fill sets their
            // fields; its clones start inactive too.
            prefab.SetActive(false);
            var box = Ui("Box", prefab.transform, 160, 60);
            var view = box.gameObject.AddComponent<TutorialTooltipView>();
            Fill(view, ("_title", Ui("Title", box).gameObject.AddComponent<LocalizeStringValueTarget>()),
                ("_content", Ui("Content", box).gameObject.AddComponent<LocalizeStringValueTarget>()));
            var item = prefab.AddComponent<TutorialTooltipItem>();
            Fill(item, ("_factory", _factory), ("_button", prefab.AddComponent<LButton>()), ("_canSkip", prefab.AddComponent<BoolTarget>()),
                ("_fade", Fade(prefab)), ("_canvas", prefab.AddComponent<Canvas>()), ("_targetRect", Ui("Target", prefab.transform)),
                ("_tooltipRect", box), ("_link", Fill(prefab.AddComponent<RectLinkView>(), ("_line", Ui("Line", prefab.transform)))), ("_view", view));

            var spawner = new GameObject("Tooltips", typeof(RectTransform));
            // The spawner is filled while inactive and only enabled after its pooler and fade are
            // set.
            spawner.SetActive(false);
            _spawner = Fill(spawner.AddComponent<TutorialTooltipSpawner>(), ("_factory", _factory), ("_pooler._prefab", item), ("_fade", Fade(spawner)));
            spawner.SetActive(true);

            // Title is the first state, so the machine starts there and Enter moves it to Step.
            var title = Asset<State>("Title");
            _enter = Asset<Transition>("Enter", ("_from", title), ("_to", _step));
            _leave = Asset<Transition>("Leave", ("_from", _step), ("_to", _next));
            _machine = Asset<FiniteStateMachine>("Game", ("_states", List(title, _step, _next)), ("_transitions", List(_enter, _leave)));
        }

        [Fact]
        public void PushedTooltipShowsBesideItsTargetAndAClickEndsTheStep()
        {
            // This proxy validates the step once the tooltip has been validated.
            Run(Asset<TutorialValidateTooltip>("Validated", ("_factory", _factory), ("_table", _list)));
            Enter();
            var item = Shown();
            Assert.Equal("Welcome", Text(item, 0));
            Assert.Equal("Click the map", Text(item, 1));
            Assert.Equal(Beside, item.GetRect());

            Click(item);
            Frames(20);
            Assert.True(_save.GetIsCompletedFTE(_intro.UniqueId));
            Assert.Null(Shown());
            Assert.Same(_next, _machine.CurrentState);
        }

        [Fact]
        public void NothingSpawnsUnlessPushedAndTriggerConditionsPass()
        {
            Run();
            // A trigger before the step pushes the tooltip spawns nothing.
            var trigger = Flow<TutorialTooltipTriggerFlowPostProcessor>();
            trigger.Process(out _);
            Frames(1);
            Assert.Null(Shown());

            // Entering with Ready false pushes the tooltip without triggering it.
            _ready.SetValue(false);
            Enter();
            Assert.Null(Shown());

            _ready.SetValue(true);
            // The trigger shows the item at once, with no frame in between.
            trigger.Process(out _);
            Assert.NotNull(Shown());
        }

        [Fact]
        public void TooltipThatCannotBeSkippedIgnoresClicksAndWaitsForItsConditions()
        {
            // With _canSkip off, the item ignores clicks and only the validate conditions end it.
            Fill(_tooltip, ("_canSkip", false));
            Run();
            Enter();
            var validate = Flow<TutorialTooltipValidateFlowPostProcessor>();

            Click(Shown());
            validate.Process(out _);
            Assert.True(_factory.IsSpawned(_tooltip));
            Assert.False(_save.GetIsCompletedFTE(_intro.UniqueId));

            _done.SetValue(true);
            validate.Process(out _);
            Assert.False(_factory.IsSpawned(_tooltip));
            Assert.True(_save.GetIsCompletedFTE(_intro.UniqueId));
        }

        [Fact]
        public void TooltipPushedByAFlowWaitsForItsTargetAndStaysUntilPoppedTwice()
        {
            Run();
            // Pushed by the flow before Step registers the target rect, the item is spawned but
            // stays at alpha 0.
            Flow<TutorialTooltipTriggerFlowPostProcessor>(("_push", true)).Process(out _);
            Frames(20);
            var item = Shown();
            var alpha = item.GetComponent<CanvasGroup>();
            Assert.Equal(0f, alpha.alpha);

            Enter();
            Assert.Equal(1f, alpha.alpha);
            Assert.Equal(Beside, item.GetRect());
            // Moving the target 50 up moves the box from y = 140 to y = 190 on the next frame.
            _target.position += new Vector3(0, 50, 0);
            Frames(1);
            Assert.Equal(new Rect(280, 190, 160, 60), item.GetRect());

            // Leaving Step hides the item, but the flow's push keeps it spawned.
            Assert.True(_machine.TryRequestTransition(_leave));
            Frames(20);
            Assert.Equal(0f, alpha.alpha);
            Assert.Same(item, Shown());

            // Only the flow's pop removes it, and a pop does not complete the tutorial.
            Flow<TutorialTooltipValidateFlowPostProcessor>(("_pop", true)).Process(out _);
            Frames(20);
            Assert.Null(Shown());
            Assert.False(_save.GetIsCompletedFTE(_intro.UniqueId));
        }

        [Fact]
        public void LaterSpawnerShowsWhatWasSpawnedAndEditsRedrawIt()
        {
            // The spawner is off while the tooltip is spawned, so it has to show the item when it
            // is enabled later.
            _spawner.gameObject.SetActive(false);
            Run();
            Enter();
            _spawner.gameObject.SetActive(true);
            Frames(20);
            var first = Shown();
            Assert.Equal("Welcome", Text(first, 0));
            Assert.Equal(1f, first.GetComponent<CanvasGroup>().alpha);

            // A second spawner takes over: the first item is deactivated and the new one is shown
            // fully opaque.
            Object.Instantiate(_spawner);
            Frames(20);
            Assert.False(first.gameObject.activeSelf);
            Assert.Equal(1f, Shown().GetComponent<CanvasGroup>().alpha);

            // Editing the tooltip redraws the shown item without waiting a frame.
            _tooltip.EditorSet(_intro, Asset<TutorialTooltipAsset>("Map.tooltip", ("_title._text", "Map")));
            Assert.Equal("Map", Text(Shown(), 0));
        }

        /************************************************/

        /// <summary>
        /// Puts the tooltip controller and the step's proxies (the target's registration first) on
        /// Step, and starts the machine in Title.
        /// </summary>
        private void Run(params TutorialStateProxy[] proxies)
        {
            // The rect registration comes first among the step's proxies, so the target is known
            // before the others run.
            var register = Asset<TutorialRegisterRect>("RegisterMap", ("_reference", _targetReference),
                ("_provider", new RectTransformProvider()), ("_provider._rectTransform", _target));
            // The tooltip controller is listed before the step controller on Step.
            Fill(_step, ("_controllers", List<StateController>(
                Asset<TutorialTooltipStateController>("ShowTooltips", ("_factory", _factory), ("_tutorials", _list), ("_trigger", true)),
                StepController(_intro, null, proxies.Prepend(register).ToArray()))));
            StartMachine(_machine);
        }

        private void Enter()
        {
            Assert.True(_machine.TryRequestTransition(_enter));
            Frames(20);
        }

        private T Flow<T>(params (string, object)[] fields) where T : FlowPostProcessor =>
            Fill(Asset<T>(typeof(T).Name, ("_factory", _factory), ("_tutorials", List(_tooltip))), fields);

        private static TutorialTooltipItem Shown() => Object.FindObjectOfType<TutorialTooltipItem>();

        /// <summary>
        /// Child 0 is the box, and its children 0 and 1 are the title and content built in the
        /// constructor.
        /// </summary>
        private static string Text(TutorialTooltipItem item, int line) =>
            item.transform.GetChild(0).GetChild(line).GetComponent<LocalizeStringValueTarget>().Value.ToString();

        private static void Click(TutorialTooltipItem item) => item.GetComponent<LButton>().OnPointerClick(new PointerEventData(null));

        private static RectTransform Ui(string name, Transform parent, float width = 0, float height = 0)
        {
            var rect = (RectTransform)new GameObject(name, typeof(RectTransform)).transform;
            rect.SetParent(parent, false);
            rect.sizeDelta = new Vector2(width, height);
            return rect;
        }

        private static CanvasFade Fade(GameObject gameObject) =>
            Fill(gameObject.AddComponent<CanvasFade>(), ("_group", Fill(gameObject.AddComponent<CanvasGroup>(), ("m_Alpha", 0f))));
    }
}
