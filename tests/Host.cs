using System.Collections.Generic;
using Rentetor.Tools.FSM;
using Rentetor.Tools.Tutorials.Flow;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Rentetor.Tools.Tutorials.Tests
{
    /// <summary>
    /// Unity's part in the tests: assets and scene objects made and filled as its loader does.
    /// </summary>
    internal static class Host
    {
        /// <summary>
        /// A fresh scene: the objects of earlier tests are torn down.
        /// </summary>
        public static void NewScene(string name = "Main") => SceneManager.LoadScene(name);

        public static T Asset<T>(string name, params (string Path, object Value)[] fields) where T : ScriptableObject
        {
            var asset = ScriptableObject.CreateInstance<T>();
            asset.name = name;
            return Fill(asset, fields);
        }

        public static T Fill<T>(T target, params (string Path, object Value)[] fields)
        {
            foreach (var (path, value) in fields) Engine.Set(target, path, value);
            return target;
        }

        /// <summary>
        /// The machine's runner in the scene: it starts the machine and updates it every frame.
        /// </summary>
        public static void StartMachine(FiniteStateMachine machine)
        {
            var runner = new GameObject(machine.name);
            runner.SetActive(false);
            Fill(runner.AddComponent<StateMachineRunner>(), ("_machine", machine));
            runner.SetActive(true);
        }

        /// <summary>
        /// The controller that runs the table's proxies for the step while its state is active,
        /// through the factory, or one letting every tutorial run.
        /// </summary>
        public static StateController StepController(Tutorial step, TutorialFactory factory, params TutorialStateProxy[] proxies)
        {
            var table = Asset<TutorialStateProxyTable>("Proxies", ("_entries[0]._key", step), ("_entries[0]._values", List(proxies)));
            return Asset<TutorialStateProxyController>("Controller", ("_factory", factory ?? Asset<TutorialFactory>("Factory")),
                ("_step", Asset<TutorialReference>("Current", ("_value", step))), ("_table", table));
        }

        public static List<T> List<T>(params T[] items) => new List<T>(items);

        public static void Frames(int count, float deltaTime = 1f / 60f)
        {
            for (var i = 0; i < count; i++) Engine.PlayFrame(deltaTime);
        }
    }
}
