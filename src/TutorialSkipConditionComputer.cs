/*
 * Condition computer that lets tutorials run depending on which scenes are loaded. Scenes are
 * identified by name through the nested SceneHandle, whose members read Unity's SceneManager.
 */
using System.Collections.Generic;
using Rentetor.Tools;
using Rentetor.Tools.GUI.Popups;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.SceneManagement;
using Values;

namespace Rentetor.Tools.Tutorials
{
    [SafeInitializeOnLoad]
    [CreateAssetMenu(fileName = nameof(TutorialSkipConditionComputer) + ".computer.asset",
        menuName = "Rentetor/Tutorials/ConditionComputers/" + nameof(TutorialSkipConditionComputer))]
    internal class TutorialSkipConditionComputer : TutorialConditionComputer
    {
        [SerializeField] private SceneHandle             _mainScene;
        /// <summary>
        /// Any one loaded scene from this list is enough; an empty list adds nothing.
        /// </summary>
        [SerializeField] private List<SceneHandle> _dontSkip;

        /// <summary>
        /// Passes when the game started from the main scene, or while a don't-skip scene is loaded.
        /// </summary>
        protected override bool IsValid(TutorialContext context)
        {
            // Short-circuits, so the don't-skip scenes are only checked when the main scene is not
            // at index 0.
            return _mainScene.IsFirst || _dontSkip.Exists(scene => scene.IsLoaded);
        }

        [System.Serializable]
        private class SceneHandle
        {
            [SerializeField] private string _sceneName;

            /************************************************/

            public bool IsLoaded        => SceneManager.GetSceneByName(_sceneName).isLoaded;
            /// <summary>
            /// Index 0 is the first entry in SceneManager's list of loaded scenes, and the
            /// comparison is by name only.
            /// </summary>
            public bool IsFirst         => Match(SceneManager.GetSceneAt(0));
            public bool IsActiveScene   => SceneManager.GetActiveScene().name == _sceneName;

            public bool Match(Scene scene)   => scene.name == _sceneName;
            /// <summary>
            /// Debug text, for example "Main | Loaded: True | Active: False".
            /// </summary>
            public override string ToString()   => $"{_sceneName} | Loaded: {IsLoaded} | Active: {IsActiveScene}";
        }
    }
}
