/*
 * Gates tutorials through the condition computers, runs popup sequences as coroutines, and tracks
 * tooltips from request to validation. A pooled TutorialContext is made for each check and
 * disposed at once, except for popups, where the popup coroutine disposes it when it ends.
 * Tooltips move through one shared TutorialTooltipContext: they are pushed, then triggered into
 * the spawned state, then validated or popped out of it. Each spawn change is mirrored onto the
 * registered spawner when one exists.
 */
using System.Collections;
using System.Collections.Generic;
using Rentetor.Tools.FSM;
using UnityEngine;

namespace Rentetor.Tools.Tutorials
{
    [CreateAssetMenu(fileName = "TutorialFactory.factory.asset", menuName = Tutorial.MenuName + "TutorialFactory")]
    public class TutorialFactory : RentetorScriptableObject
    {
        [SerializeField]
        private FlowPostProcess _tutorialPopupFlow;
        [SerializeField]
        private TutorialPopupReference _tutorialReference;

        [SerializeField]
        private List<TutorialConditionComputer> _conditionComputers;
        
        [SerializeField]
        private List<TutorialProcessor> _popupPreprocessors;
        [SerializeField]
        private List<TutorialProcessor> _popupPostprocessors;
        [SerializeField]
        private List<TutorialProcessor> _tooltipSpawnPreprocessors;
        [SerializeField]
        private List<TutorialProcessor> _tooltipValidatePostprocessors;

        private TutorialTooltipSpawner _tooltipSpawner;
        private TutorialTooltipContext _tooltipContext;

        
        /// <summary>
        /// Created on first access. IsSpawned reads the field directly, so a query made before any
        /// tooltip exists allocates nothing.
        /// </summary>
        private TutorialTooltipContext TooltipContext => _tooltipContext ?? (_tooltipContext = new TutorialTooltipContext());

        
        /// <summary>
        /// Every computer must accept the tutorial. On the first rejection, the context goes back
        /// to the pool and the out value is null. With no computers, every tutorial passes, and the
        /// caller then owns the context and must dispose it.
        /// </summary>
        internal bool TryGetTutorialContext(Tutorial tutorial, out TutorialContext context)
        {
            context = TutorialContext.Pool(tutorial);
            foreach (var computer in _conditionComputers)
            {
                if (computer.Compute(context))
                {
                    continue;
                }

                context.Dispose();
                context = null;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Only the gate result matters here, so the context is released at once. On failure it is
        /// already null.
        /// </summary>
        internal bool TryGetTutorialContext(Tutorial tutorial)
        {
            var result = TryGetTutorialContext(tutorial, out var context);
            context?.Dispose();
            return result;
        }


        /// <summary>
        /// Because of short-circuiting, the popup's own Evaluate runs only after the gates pass. A
        /// failure at that point leaves a live context, which is disposed here. On success, the
        /// returned coroutine takes ownership of both pooled contexts.
        /// </summary>
        internal bool TryGetTutorialPopupProcess(TutorialConditionalPopup tutorialPopup, out IEnumerator flowProcess)
        {
            flowProcess = null;
            var tutorial = tutorialPopup.Tutorial;
            if (!TryGetTutorialContext(tutorial, out var context) || !tutorialPopup.Evaluate())
            {
                context?.Dispose();
                return false;
            }

            var popupContext = TutorialPopupContext.Pool(tutorial);
            tutorialPopup.FillPopups(popupContext.Popups);
            
            flowProcess = PopupProcessRoutine(context, popupContext);
            return true;
        }

        /// <summary>
        /// Marks the popup as registered in the shared popup reference while the popup flow runs.
        /// It unregisters the popup after the flow's enumerator completes.
        /// </summary>
        public IEnumerator PopupRoutine(TutorialPopupAsset popup)
        {
            _tutorialReference.RegisterObject(popup, true);

            
            yield return _tutorialPopupFlow.PostProcess();
            
            
            _tutorialReference.RegisterObject(popup, false);
        }

        /// <summary>
        /// Adds the tooltip only when the gates pass. Pushing the same tooltip twice adds it twice,
        /// because the context's Add does not check for duplicates.
        /// </summary>
        public bool TryPushTutorialToolTip(TutorialConditionalTooltip tutorialTooltip)
        {
            var tutorial = tutorialTooltip.Tutorial;
            if (!TryGetTutorialContext(tutorial))
            {
                return false;
            }

            TooltipContext.Add(tutorialTooltip);
            return true;
        }


        /// <summary>
        /// Removes one registration and despawns only when none remain. For example, a tooltip
        /// pushed twice and popped once stays; popped again, it despawns.
        /// </summary>
        internal void PopTutorialToolTip(TutorialConditionalTooltip tutorialTooltip)
        {
            TooltipContext.Remove(tutorialTooltip);
            if (TooltipContext.Contains(tutorialTooltip))
            {
                return;
            }
            SpawnTooltip(tutorialTooltip, false);
        }

        /// <summary>
        /// When a spawner is replaced, the old one despawns every spawned tooltip, and the new one
        /// then spawns them all. Unregistering clears the field only if the given spawner is the
        /// current one, so an older spawner cannot clear a newer one.
        /// </summary>
        internal void RegisterTooltipSpawner(TutorialTooltipSpawner spawner, bool toggle)
        {
            if (toggle)
            {
                if (_tooltipSpawner.IsNotNull())
                {
                    Debug.LogWarning($"[TutoFactory] There already are TooltipSpawner {_tooltipSpawner}", _tooltipSpawner);

                    foreach (var spawned in TooltipContext.GetSpawned())
                    {
                        _tooltipSpawner.Spawn(spawned, false);
                    }
                }

                _tooltipSpawner = spawner;
                foreach (var spawned in TooltipContext.GetSpawned())
                {
                    _tooltipSpawner.Spawn(spawned, true);
                }
            }
            else if (_tooltipSpawner == spawner)
            {
                _tooltipSpawner = null;
            }
        }

        /// <summary>
        /// Returns false for tooltips never pushed. Returns true without rerunning anything for
        /// tooltips already spawned. Otherwise it spawns only when the trigger is true, and runs
        /// the spawn preprocessors on a short-lived context first.
        /// </summary>
        internal bool TryTriggerTooltip(TutorialConditionalTooltip tooltip)
        {
            if (!TooltipContext.Contains(tooltip))
            {
                return false;
            }

            if (TooltipContext.IsSpawned(tooltip))
            {
                return true;
            }
            
            if (!tooltip.EvaluateTrigger())
            {
                return false;
            }

            using (var context = TutorialContext.Pool(tooltip.Tutorial))
            {
                ProcessRoutine(_tooltipSpawnPreprocessors, context);
            }

            SpawnTooltip(tooltip, true);
            return true;
        }

        /// <summary>
        /// Only a spawned tooltip can validate. A passing validation goes through ValidateTooltip,
        /// which despawns and unregisters it.
        /// </summary>
        internal bool EvaluateTooltipValidation(TutorialConditionalTooltip tooltip)
        {
            if (!TooltipContext.IsSpawned(tooltip))
            {
                return false;
            }

            if (!tooltip.EvaluateValidation())
            {
                return false;
            }

            ValidateTooltip(tooltip);
            return true;
        }

        /// <summary>
        /// Despawns first, then drops every registration of the tooltip, so a later
        /// PopTutorialToolTip finds nothing left to remove. The postprocessors then run on a
        /// context that is freed when the using block ends.
        /// </summary>
        internal void ValidateTooltip(TutorialConditionalTooltip tooltip)
        {
            SpawnTooltip(tooltip, false);
            TooltipContext.RemoveAll(tooltip);
            
            using (var context = TutorialContext.Pool(tooltip.Tutorial))
            {
                ProcessRoutine(_tooltipValidatePostprocessors, context);
            }
        }

        internal bool IsSpawned(TutorialConditionalTooltip tooltip)
        {
            return _tooltipContext?.IsSpawned(tooltip) ?? false;
        }

        private void ProcessRoutine(IEnumerable<TutorialProcessor> processors, TutorialContext context)
        {
            foreach (var processor in processors)
            {
                processor.Process(context);
            }
        }

        
        /// <summary>
        /// Runs the preprocessors, the popup flow and the postprocessors once per popup, in list
        /// order. Both contexts are freed only after the last popup, so the enumerator must be run
        /// to completion for them to return to the pool.
        /// </summary>
        private IEnumerator PopupProcessRoutine(TutorialContext context, TutorialPopupContext popupContext)
        {
            foreach (var popup in popupContext.Popups)
            {
                ProcessRoutine(_popupPreprocessors, context);
                
                yield return PopupRoutine(popup);

                ProcessRoutine(_popupPostprocessors, context);
            }

            context?.Dispose();
            popupContext?.Dispose();
        }

        /// <summary>
        /// The shared state changes even when no spawner exists, so a spawner registered later can
        /// replay the spawned tooltips.
        /// </summary>
        private void SpawnTooltip(TutorialConditionalTooltip tooltip, bool toggle)
        {
            TooltipContext.Spawn(tooltip, toggle);
            if (_tooltipSpawner.IsNull())
            {
                return;
            }

            _tooltipSpawner.Spawn(tooltip, toggle);
        }
    }
}
