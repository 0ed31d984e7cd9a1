// Unity's part of a small tutorial, played in a console with the stand-ins of stubs/: it creates
// and fills the assets and scene objects as Unity's loader would, plays frames, delivers the
// player's clicks and prints what the player would see. Everything it runs is in src/ and tools/.
//   dotnet run --project example -- <save file>
using System;
using System.IO;
using System.Linq;
using Rentetor.Tools.FSM;
using Rentetor.Tools.GUI;
using Rentetor.Tools.Localization;
using Rentetor.Tools.Tutorials;
using Rentetor.Tools.Tutorials.Flow;
using Rentetor.Tools.ValueTarget;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Object = UnityEngine.Object;

if (args.Length != 1)
{
    Console.Error.WriteLine("usage: dotnet run --project example -- <save file>");
    return 1;
}
SceneManager.LoadScene("Town");

// The assets, as the project holds them.
var save = Asset<TutorialSaveData>("TutorialSaveData");
if (File.Exists(args[0])) save.Deserialize(File.ReadAllText(args[0]));
var welcome = Asset<Tutorial>("Welcome.tuto");
var openMap = Asset<Tutorial>("OpenTheMap.step");
var visitShop = Asset<Tutorial>("VisitTheShop.step");
var firstTime = Asset<TutorialTable>("FirstTime.table", ("_entries", new[] { welcome, openMap }.ToList()));
var completed = Asset<FirstTimeEventValidateTutorialProcessor>("Completed.processor", ("_save", save), ("_table", firstTime));
var popupReference = Asset<TutorialPopupReference>("Popup.reference");
var factory = Asset<TutorialFactory>("TutorialFactory",
    ("_tutorialReference", popupReference),
    ("_conditionComputers[0]", Asset<FirstTimeEventTutorialConditionComputer>("FirstTime.computer", ("_save", save), ("_table", firstTime))),
    ("_popupPostprocessors[0]", completed),
    ("_tooltipValidatePostprocessors[0]", completed));

var welcomePopup = Asset<TutorialConditionalPopup>("Welcome.conditionalPopup", ("_tutorial", welcome),
    ("_popups[0]", Page("Welcome.page1", "Welcome!", "A new town", "Your journey starts here.", "1/2")),
    ("_popups[1]", Page("Welcome.page2", "The map", "Finding your way", "The map shows every place you know.", "2/2")));
var newStep = Asset<TutorialReference>("NewStep.reference");
var nextStep = Asset<TutorialReference>("NextStep.reference");
var chain = Asset<TutorialChainSheet>("Town.chain", ("_steps", new[] { openMap, visitShop }.ToList()));

var mapButtonRect = Asset<RectProviderReference>("MapButton.rect");
var tooltips = Asset<TutorialTooltipList>("Town.tooltips", ("_value[0]", Asset<TutorialConditionalTooltip>("OpenTheMap.conditionalTooltip",
    ("_tutorial", openMap), ("_target", mapButtonRect),
    ("_tooltip", Asset<TutorialTooltipAsset>("OpenTheMap.tooltip", ("_title._text", "The map"), ("_content._text", "Click here to open the map."))))));
var mapButton = new GameObject("Map button", typeof(RectTransform));
Place(mapButton, new Vector2(200, 300), new Vector2(160, 40));
var proxies = Asset<TutorialStateProxyTable>("Town.proxies", ("_entries[0]._key", openMap),
    ("_entries[0]._values[0]", Asset<TutorialRegisterRect>("MapButton.register", ("_reference", mapButtonRect),
        ("_provider", Fill(new RectTransformProvider(), ("_rectTransform", mapButton.transform))))),
    ("_entries[0]._values[1]", Asset<TutorialValidateTooltip>("OpenTheMap.validate", ("_factory", factory), ("_tutorial", newStep), ("_table", tooltips))));

var title = Asset<State>("Title");
var town = Asset<State>("Town",
    ("_controllers[0]", Asset<TutorialStateProxyController>("Town.steps", ("_factory", factory), ("_step", newStep), ("_table", proxies))),
    ("_controllers[1]", Asset<TutorialTooltipStateController>("Town.tooltips", ("_factory", factory), ("_tutorials", tooltips), ("_reference", newStep), ("_trigger", true))));
var map = Asset<State>("Map");
var start = Asset<Transition>("Start", ("_from", title), ("_to", town),
    ("_flowPostProcess._processors[0]", Asset<TutorialPopupFlowPostProcessor>("Welcome.flow", ("_factory", factory), ("_tutorials[0]", welcomePopup))),
    ("_flowPostProcess._processors[1]", Asset<TutorialChainRequestNextStep>("Town.chainStep", ("_factory", factory), ("_chain", chain), ("_newStep", newStep), ("_nextStep", nextStep))));
var openTheMap = Asset<Transition>("OpenTheMap", ("_from", town), ("_to", map));
var screens = Asset<FiniteStateMachine>("Screens", ("_states", new[] { title, town, map }.ToList()), ("_transitions", new[] { start, openTheMap }.ToList()));

// The scene: the popup view, the tooltip spawner with its item prefab, the machine's runner.
var popupView = Inactive("Popup view");
var popupTargets = new LocalizeStringValueTarget[4];
for (var i = 0; i < popupTargets.Length; i++) popupTargets[i] = popupView.AddComponent<LocalizeStringValueTarget>();
Fill(popupView.AddComponent<TutorialPopupView>(), ("_tutorialPopup._reference", popupReference),
    ("_title", popupTargets[0]), ("_header", popupTargets[1]), ("_content", popupTargets[2]), ("_bottom", popupTargets[3]));
popupView.SetActive(true);

var item = Inactive("Tooltip item", typeof(RectTransform));
var tooltipRect = Child(item, "Tooltip", new Vector2(240, 80));
var tooltipTitle = Child(tooltipRect.gameObject, "Title", Vector2.zero).gameObject.AddComponent<LocalizeStringValueTarget>();
var tooltipContent = Child(tooltipRect.gameObject, "Content", Vector2.zero).gameObject.AddComponent<LocalizeStringValueTarget>();
var link = Child(item, "Link", Vector2.zero).gameObject.AddComponent<RectLinkView>();
Fill(link, ("_line", link.transform));
Fill(item.AddComponent<TutorialTooltipItem>(), ("_factory", factory), ("_button", item.AddComponent<LButton>()),
    ("_fade", Fade(item)), ("_canvas", item.AddComponent<Canvas>()), ("_link", link),
    ("_view", Fill(tooltipRect.gameObject.AddComponent<TutorialTooltipView>(), ("_title", tooltipTitle), ("_content", tooltipContent))),
    ("_targetRect", Child(item, "Target", Vector2.zero)), ("_tooltipRect", tooltipRect));

var spawner = Inactive("Tooltips");
Fill(spawner.AddComponent<TutorialTooltipSpawner>(), ("_factory", factory), ("_pooler._prefab", item.GetComponent<TutorialTooltipItem>()), ("_fade", Fade(spawner)));
spawner.SetActive(true);
var runner = Inactive("Screens");
Fill(runner.AddComponent<StateMachineRunner>(), ("_machine", screens));
runner.SetActive(true);

popupReference.Listen(popupView, () =>
{
    if (popupReference.GetValue != null) Console.WriteLine($"frame {Time.frameCount}: popup [{string.Join(" | ", Array.ConvertAll(popupTargets, t => t.Value))}]");
}, true);

// The frames: the player presses Start, clicks the tooltip once it is shown, and opens the map
// by hand when no tutorial step does it.
var seen = "";
var shownAt = -1;
for (var frame = 1; frame <= 180; frame++)
{
    Engine.PlayFrame();
    if (frame == 10)
    {
        Console.WriteLine($"frame {frame}: the player presses Start");
        screens.TryRequestTransition(start);
    }
    var shown = Object.FindObjectOfType<TutorialTooltipItem>();
    var alpha = shown == null ? 0f : shown.GetComponent<CanvasGroup>().alpha;
    if (alpha >= 1f && shownAt < 0) shownAt = frame;
    if (shownAt > 0 && frame == shownAt + 30)
    {
        Console.WriteLine($"frame {frame}: the player clicks the tooltip");
        shown.GetComponent<LButton>().OnPointerClick(new PointerEventData(null));
    }
    if (frame == 150 && screens.CurrentState == town)
    {
        Console.WriteLine($"frame {frame}: the player opens the map");
        screens.TryRequestTransition(openTheMap);
    }

    var now = $"state {screens.CurrentState?.name}, step {newStep.GetValue?.name ?? "none"}, next step {nextStep.GetValue?.name ?? "none"}, "
        + $"completed [{string.Join(", ", new[] { welcome, openMap }.Where(t => save.GetIsCompletedFTE(t.UniqueId)))}]";
    if (shown != null)
    {
        var view = shown.transform.GetChild(0);
        now += $"\n  tooltip '{view.GetChild(0).GetComponent<LocalizeStringValueTarget>().Value}: {view.GetChild(1).GetComponent<LocalizeStringValueTarget>().Value}'"
            + $" {(alpha >= 1f ? "shown" : alpha <= 0f ? "hidden" : "fading")} at {shown.GetRect()} beside the target {shown.GetPreviousRect()}";
    }
    if (now == seen) continue;
    Console.WriteLine($"frame {frame}: {now}");
    seen = now;
}

File.WriteAllText(args[0], save.Serialize());
Console.WriteLine($"saved to {args[0]}: {save.Serialize()}");
return 0;

static T Asset<T>(string name, params (string Path, object Value)[] fields) where T : ScriptableObject
{
    var asset = ScriptableObject.CreateInstance<T>();
    asset.name = name;
    return Fill(asset, fields);
}

static T Fill<T>(T target, params (string Path, object Value)[] fields)
{
    foreach (var (path, value) in fields) Engine.Set(target, path, value);
    return target;
}

static TutorialPopupAsset Page(string name, string title, string header, string content, string footer) => Asset<TutorialPopupAsset>(name,
    ("_title._text", title), ("_header._text", header), ("_content._text", content), ("_footer._text", footer));

static GameObject Inactive(string name, params Type[] components)
{
    var gameObject = new GameObject(name, components);
    gameObject.SetActive(false);
    return gameObject;
}

static RectTransform Place(GameObject gameObject, Vector2 position, Vector2 size)
{
    var rect = (RectTransform)gameObject.transform;
    rect.position = position;
    rect.sizeDelta = size;
    return rect;
}

static RectTransform Child(GameObject parent, string name, Vector2 size)
{
    var child = new GameObject(name, typeof(RectTransform));
    child.transform.SetParent(parent.transform, false);
    return Place(child, parent.transform.position, size);
}

static CanvasFade Fade(GameObject gameObject)
{
    var group = gameObject.AddComponent<CanvasGroup>();
    group.alpha = 0f;
    return Fill(gameObject.AddComponent<CanvasFade>(), ("_group", group));
}
