/*
 * Checks the first-time tutorial code through assets that the Host helpers create and fill by
 * private field path, including nested members and list slots. Intro, Other and the save data are
 * instance fields, so xUnit builds them fresh for every test. Table lists Intro only, which makes
 * Other the unlisted case. Each test changes values, scenes or save entries between calls and
 * asserts what the processor, factory or condition returns.
 */
using System.Collections.Generic;
using Rentetor.Tools.ContextualizedText;
using Rentetor.Tools.Tutorials.Flow;
using UnityEngine.SceneManagement;
using Values;
using Xunit;
using static Rentetor.Tools.Tutorials.Tests.Host;

namespace Rentetor.Tools.Tutorials.Tests
{
    /// <summary>
    /// Jobs 1 to 3: first-time save data, gating a tutorial, tutorial conditions.
    /// </summary>
    public class FirstTimeTutorialTests
    {
        private readonly Tutorial _intro = Asset<Tutorial>("Intro");
        private readonly Tutorial _other = Asset<Tutorial>("Other");
        private readonly TutorialSaveData _save = Asset<TutorialSaveData>("Save");

        private TutorialTable Table() => Asset<TutorialTable>("Table", ("_entries", List(_intro)));

        [Fact]
        public void MarkedTutorialSurvivesSaveAndLoad()
        {
            var processor = Asset<FirstTimeEventValidateTutorialProcessor>("Validate", ("_save", _save), ("_table", Table()));
            // Both tutorials go through the processor, each in a pooled context disposed at once.
            // Only Intro, being in the table, is expected to get marked, which GetIsValidFTE
            // reports as false.
            using (var context = TutorialContext.Pool(_intro)) processor.Process(context);
            using (var context = TutorialContext.Pool(_other)) processor.Process(context);
            Assert.False(_save.GetIsValidFTE(_intro.UniqueId));

            var json = _save.Serialize();
            // After Clear, Intro reads as valid again, so the false after Deserialize has to come
            // from the JSON.
            _save.Clear();
            Assert.True(_save.GetIsValidFTE(_intro.UniqueId));
            _save.Deserialize(json);

            Assert.False(_save.GetIsValidFTE(_intro.UniqueId));
            Assert.True(_save.GetIsValidFTE(_other.UniqueId));
        }

        [Fact]
        public void FirstTimeComputerGatesListedTutorialsOnly()
        {
            var skip = Asset<BoolValue>("Skip");
            var computer = Asset<FirstTimeEventTutorialConditionComputer>("FTE",
                ("_save", _save), ("_table", Table()), ("_skip._reference", skip));
            var factory = Asset<TutorialFactory>("Factory", ("_conditionComputers[0]", computer));

            Assert.True(factory.TryGetTutorialContext(_intro));
            // With skip set, the listed Intro is refused while the unlisted Other passes. Then,
            // with skip cleared, a completed save entry refuses Intro, and the out overload gives
            // a null context.
            skip.SetValue(true);
            Assert.False(factory.TryGetTutorialContext(_intro));
            Assert.True(factory.TryGetTutorialContext(_other));
            skip.SetValue(false);
            _save.SetCompletedFTE(_intro.UniqueId);
            Assert.False(factory.TryGetTutorialContext(_intro, out var context));
            Assert.Null(context);
        }

        [Fact]
        public void SkipComputerPassesFromMainSceneOrDontSkipScene()
        {
            var computer = Asset<TutorialSkipConditionComputer>("Skip",
                ("_mainScene._sceneName", "Main"), ("_dontSkip[0]._sceneName", "Sandbox"));
            var factory = Asset<TutorialFactory>("Factory", ("_conditionComputers[0]", computer));

            NewScene("Main");
            Assert.True(factory.TryGetTutorialContext(_intro));
            // The scene list becomes Level then Main, so Main is loaded but is not the active
            // (first) scene, and the factory must refuse. Adding Sandbox, a don't-skip scene, lets
            // it pass.
            NewScene("Level");
            SceneManager.LoadScene("Main", LoadSceneMode.Additive);
            Assert.False(factory.TryGetTutorialContext(_intro));
            SceneManager.LoadScene("Sandbox", LoadSceneMode.Additive);
            Assert.True(factory.TryGetTutorialContext(_intro));
        }

        [Fact]
        public void ConditionsEvaluateTheirValues()
        {
            var flag = Asset<BoolValue>("Flag");
            var boolCondition = Asset<BoolValueTutorialCondition>("Bool", ("_value", flag));
            Assert.False(boolCondition.Evaluate());
            flag.SetValue(true);
            Assert.True(boolCondition.Evaluate());

            var completed = Asset<IsCompletedTutorialCondition>("Completed", ("_save", _save), ("_tutorials", List(_other, _intro)));
            // Only Intro of the two listed tutorials gets completed, yet the condition turns true,
            // so one completed tutorial is enough.
            Assert.False(completed.Evaluate());
            _save.SetCompletedFTE(_intro.UniqueId);
            Assert.True(completed.Evaluate());

            // The expected result shows Fill appending the table's entries after what the list
            // already holds, keeping the duplicate completed.
            var conditions = new List<TutorialCondition> { completed };
            Asset<TutorialConditionTable>("Conditions", ("_entries", List<TutorialCondition>(boolCondition, completed))).Fill(conditions);
            Assert.Equal(new TutorialCondition[] { completed, boolCondition, completed }, conditions);
        }

        [Fact]
        public void HoveredKeywordConditionMatchesTheLatestLink()
        {
            var link = Asset<StringValue>("LatestLink");
            var keyword = Asset<KeywordAsset>("Sword");
            var condition = Asset<HasHoveredKeywordTutorialCondition>("Hovered", ("_keyword", keyword), ("_latestOpenedLink", link));

            // The link is matched against the keyword asset, named Sword. A condition with no
            // keyword fails even with the link set.
            link.SetValue("Sword");
            Assert.True(condition.Evaluate());
            link.SetValue("Shield");
            Assert.False(condition.Evaluate());
            Assert.False(Asset<HasHoveredKeywordTutorialCondition>("NoKeyword", ("_latestOpenedLink", link)).Evaluate());
        }
    }
}
