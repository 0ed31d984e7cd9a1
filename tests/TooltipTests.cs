using System.Collections;
using System.Reflection;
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
        private static readonly Rect Beside = new Rect(280, 140, 160, 60);

        private readonly Tutorial _intro = Asset<Tutorial>("Intro");
        private readonly TutorialSaveData _save = Asset<TutorialSaveData>("Save");
        private readonly BoolValue _ready = Asset<BoolValue>("Ready");
        private readonly BoolValue _done = Asset<BoolValue>("Done");
        private TutorialFactory _factory;
        private TutorialConditionalTooltip _tooltip;
        private TutorialTooltipList _list;
        private TutorialRegisterRect _register;
        private RectTransform _target;
        private TutorialTooltipSpawner _spawner;
        private FiniteStateMachine _machine;
        private Transition _leave;
        private GameObject _runner;

        private BehaviourPooler<TutorialTooltipItem> Pool => F<BehaviourPooler<TutorialTooltipItem>>(_spawner, "_pooler");
        private TutorialTooltipItem Item => (TutorialTooltipItem)F<IDictionary>(_spawner, "_items")[_tooltip];

        [Fact]
        public void PushedTooltipShowsBesideItsTargetAndAClickValidatesIt()
        {
            Build();
            EnterStep();
            Frames(20);

            var item = Item;
            Assert.Equal("Welcome", Text(item, "_title"));
            Assert.Equal("Click the map", Text(item, "_content"));
            Assert.Equal(Beside, Box(item));
            Assert.Equal(Target, F<RectTransform>(item, "_targetRect").GetWorldRect());
            // The link runs from (0, 0.645) of the tooltip to (0.4, 0) of the target.
            Assert.Equal(Rect.MinMaxRect(132, 178.7f, 280, 200).ToString(), F<RectTransform>(F<RectLinkView>(item, "_link"), "_line").GetWorldRect().ToString());
            Assert.Equal(1f, item.GetComponent<CanvasGroup>().alpha);
            Assert.Equal(1f, _spawner.GetComponent<CanvasGroup>().alpha);
            var validated = Asset<TutorialValidateTooltip>("Validated", ("_factory", _factory), ("_table", _list));
            Assert.False(validated.Evaluate(_intro));

            Click(item);
            Assert.True(_save.GetIsCompletedFTE(_intro.UniqueId));
            Frames(1);
            Assert.Equal(1, Pool.UsedCount);
            Frames(20);
            Assert.Equal(0, Pool.UsedCount);
            Assert.False(item.gameObject.activeSelf);
            Assert.Equal(0f, _spawner.GetComponent<CanvasGroup>().alpha);
            Assert.True(validated.Evaluate(_intro));
            Assert.False(_factory.TryPushTutorialToolTip(_tooltip));
        }

        [Fact]
        public void NothingSpawnsUnlessPushedAndTriggerConditionsPass()
        {
            Build();
            _register.OnStateActivated(null);
            var trigger = Flow<TutorialTooltipTriggerFlowPostProcessor>();
            trigger.Process(out _);
            Assert.Equal(0, Pool.UsedCount);

            _ready.SetValue(false);
            _runner.SetActive(true);
            Frames(2);
            Assert.Equal(0, Pool.UsedCount);

            _ready.SetValue(true);
            trigger.Process(out _);
            Assert.Equal(1, Pool.UsedCount);
        }

        [Fact]
        public void TooltipThatCannotBeSkippedIgnoresClicksAndWaitsForItsConditions()
        {
            Build(canSkip: false);
            EnterStep();
            var validate = Flow<TutorialTooltipValidateFlowPostProcessor>();

            Click(Item);
            validate.Process(out _);
            Assert.True(_factory.IsSpawned(_tooltip));
            Assert.False(_save.GetIsCompletedFTE(_intro.UniqueId));

            _done.SetValue(true);
            validate.Process(out _);
            Assert.False(_factory.IsSpawned(_tooltip));
            Assert.True(_save.GetIsCompletedFTE(_intro.UniqueId));
        }

        [Fact]
        public void ItemHidesWithoutTargetAndFollowsItWhenItComes()
        {
            Build();
            _runner.SetActive(true);
            Frames(20);
            var item = Item;
            var alpha = item.GetComponent<CanvasGroup>();
            Assert.Equal(0f, alpha.alpha);

            _register.OnStateActivated(null);
            Frames(20);
            Assert.Equal(1f, alpha.alpha);
            Assert.Equal(Beside, Box(item));

            _target.position += new Vector3(0, 50, 0);
            Frames(1);
            Assert.Equal(new Rect(280, 190, 160, 60), Box(item));

            _register.OnStateDeactivated(null);
            Frames(20);
            Assert.Equal(0f, alpha.alpha);
        }

        [Fact]
        public void TooltipPushedTwiceStaysUntilPoppedTwice()
        {
            Build();
            EnterStep();
            Flow<TutorialTooltipTriggerFlowPostProcessor>(("_push", true)).Process(out _);

            _machine.TryRequestTransition(_leave);
            Frames(20);
            Assert.True(_factory.IsSpawned(_tooltip));
            Assert.Equal(1, Pool.UsedCount);

            Flow<TutorialTooltipValidateFlowPostProcessor>(("_pop", true)).Process(out _);
            Frames(20);
            Assert.False(_factory.IsSpawned(_tooltip));
            Assert.Equal(0, Pool.UsedCount);
            Assert.False(_save.GetIsCompletedFTE(_intro.UniqueId));
        }

        [Fact]
        public void LaterSpawnerShowsWhatWasSpawnedAndEditsRedrawIt()
        {
            Build(spawnerOn: false);
            EnterStep();
            _spawner.gameObject.SetActive(true);
            Frames(20);
            Assert.Equal("Welcome", Text(Item, "_title"));
            Assert.Equal(1f, Item.GetComponent<CanvasGroup>().alpha);

            var first = Pool;
            _spawner = Object.Instantiate(_spawner);
            Frames(20);
            Assert.Equal(0, first.UsedCount);
            Assert.Equal(1f, Item.GetComponent<CanvasGroup>().alpha);

            _tooltip.EditorSet(_intro, Asset<TutorialTooltipAsset>("Map.tooltip", ("_title._text", "Map")));
            Assert.Equal("Map", Text(Item, "_title"));
        }

        /// <summary>
        /// The spawner, the target and a machine whose first state pushes and triggers the tooltip;
        /// the test registers the target and starts the machine.
        /// </summary>
        private void Build(bool canSkip = true, bool spawnerOn = true)
        {
            NewScene();
            _ready.SetValue(true);
            var table = Asset<TutorialTable>("Table", ("_entries", List(_intro)));
            _factory = Asset<TutorialFactory>("Factory",
                ("_conditionComputers[0]", Asset<FirstTimeEventTutorialConditionComputer>("FTE", ("_save", _save), ("_table", table))),
                ("_tooltipValidatePostprocessors[0]", Asset<FirstTimeEventValidateTutorialProcessor>("Saved", ("_save", _save), ("_table", table))));
            var targetReference = Asset<RectProviderReference>("MapRect");
            _tooltip = Asset<TutorialConditionalTooltip>("IntroTooltip", ("_tutorial", _intro), ("_target", targetReference), ("_canSkip", canSkip),
                ("_tooltip", Asset<TutorialTooltipAsset>("Intro.tooltip", ("_title._text", "Welcome"), ("_content._text", "Click the map"))),
                ("_triggerConditions[0]", Asset<BoolValueTutorialCondition>("IsReady", ("_value", _ready))),
                ("_validateConditions[0]", Asset<BoolValueTutorialCondition>("IsDone", ("_value", _done))));
            _list = Asset<TutorialTooltipList>("Tooltips", ("_value", List(_tooltip)));

            _target = Ui("Map", null);
            _target.ApplyWorldRect(Target);
            _register = Asset<TutorialRegisterRect>("RegisterMap", ("_reference", targetReference),
                ("_provider", new RectTransformProvider()), ("_provider._rectTransform", _target));

            var prefab = new GameObject("Tooltip", typeof(RectTransform));
            prefab.SetActive(false);
            var box = Ui("Box", prefab.transform, 160, 60);
            var view = Ui("View", box, 160, 60).gameObject;
            var item = prefab.AddComponent<TutorialTooltipItem>();
            Fill(item, ("_factory", _factory), ("_button", prefab.AddComponent<LButton>()), ("_canSkip", prefab.AddComponent<BoolTarget>()),
                ("_fade", Fade(prefab)), ("_canvas", prefab.AddComponent<Canvas>()), ("_targetRect", Ui("Target", prefab.transform)),
                ("_tooltipRect", box), ("_link", Fill(prefab.AddComponent<RectLinkView>(), ("_line", Ui("Line", prefab.transform)))),
                ("_view", Fill(view.AddComponent<TutorialTooltipView>(),
                    ("_title", view.AddComponent<LocalizeStringValueTarget>()), ("_content", view.AddComponent<LocalizeStringValueTarget>()))));

            var spawner = new GameObject("Tooltips", typeof(RectTransform));
            spawner.SetActive(false);
            _spawner = Fill(spawner.AddComponent<TutorialTooltipSpawner>(), ("_factory", _factory), ("_pooler._prefab", item), ("_fade", Fade(spawner)));
            spawner.SetActive(spawnerOn);

            var controller = Asset<TutorialTooltipStateController>("ShowTooltips", ("_factory", _factory), ("_tutorials", _list), ("_trigger", true));
            var step = Asset<State>("Step", ("_controllers", List<StateController>(controller)));
            _leave = Asset<Transition>("Leave", ("_from", step), ("_to", Asset<State>("Next")));
            _machine = Asset<FiniteStateMachine>("Game", ("_states", List(step)), ("_transitions", List(_leave)));
            _runner = new GameObject("Runner");
            _runner.SetActive(false);
            Fill(_runner.AddComponent<StateMachineRunner>(), ("_machine", _machine));
        }

        private void EnterStep()
        {
            _register.OnStateActivated(null);
            _runner.SetActive(true);
        }

        private T Flow<T>(params (string, object)[] fields) where T : FlowPostProcessor =>
            Fill(Asset<T>(typeof(T).Name, ("_factory", _factory), ("_tutorials", List(_tooltip))), fields);

        private static RectTransform Ui(string name, Transform parent, float width = 0, float height = 0)
        {
            var rect = (RectTransform)new GameObject(name, typeof(RectTransform)).transform;
            rect.SetParent(parent, false);
            rect.sizeDelta = new Vector2(width, height);
            return rect;
        }

        private static CanvasFade Fade(GameObject gameObject) =>
            Fill(gameObject.AddComponent<CanvasFade>(), ("_group", Fill(gameObject.AddComponent<CanvasGroup>(), ("m_Alpha", 0f))));

        private static void Click(TutorialTooltipItem item) => item.GetComponent<LButton>().OnPointerClick(new PointerEventData(null));

        private static Rect Box(TutorialTooltipItem item) => F<RectTransform>(item, "_tooltipRect").GetWorldRect();

        private static string Text(TutorialTooltipItem item, string target) =>
            F<LocalizeStringValueTarget>(F<TutorialTooltipView>(item, "_view"), target).Value.ToString();

        private static T F<T>(object owner, string field) =>
            (T)owner.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
    }
}
