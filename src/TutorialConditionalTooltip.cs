/*
 * Describes one tutorial tooltip: the conditions that trigger and validate it, the on-screen
 * target it points at, its text asset, its layout and the anchors of the link line between tooltip
 * and target. TutorialTooltipItem reads these members whenever it lays itself out. It subscribes
 * through RegisterUpdateCallback so that EditorSet can make it refresh. Through IPair the asset
 * exposes its tutorial as the key and itself as the value.
 */
using System;
using System.Collections.Generic;
using Rentetor.Tools.Audio;
using Rentetor.Tools.GUI;
using Rentetor.Tools.GUI.Popups.Layout;
using Rentetor.Tools.References;
using Rentetor.Tools.Tables;
using Rentetor.Tools.Tables.Generic;
using Sirenix.OdinInspector;
using UnityEngine;
using Values;

namespace Rentetor.Tools.Tutorials
{
    [CreateAssetMenu(fileName = nameof(TutorialConditionalTooltip) + "conditonalTooltip.asset", 
        menuName = "Rentetor/Tutorials/" + nameof(TutorialConditionalTooltip))]
    public class TutorialConditionalTooltip : RentetorScriptableObject, IUpdateable, IUpdateable<Action>, IPair<Tutorial, TutorialConditionalTooltip>
    {
        [SerializeField] private Tutorial _tutorial;
        /// <summary>
        /// Read by EvaluateTrigger; every condition must pass, and an empty list passes.
        /// </summary>
        [SerializeField] private List<TutorialCondition> _triggerConditions;
        /// <summary>
        /// Read by EvaluateValidation under the same all-must-pass rule.
        /// </summary>
        [SerializeField] private List<TutorialCondition> _validateConditions;
        [SerializeField] private RectProviderReference   _target;
        [SerializeField] private TutorialTooltipAsset    _tooltip;
        [SerializeField] private bool                    _overrideSortingOrder;
        /// <summary>
        /// Only honored when _overrideSortingOrder is true, although TryGetOverrideSortingOrder
        /// hands out its value every time.
        /// </summary>
        [SerializeField] private IntValueRef             _sortingOrder;
        [SerializeField] private LayoutStrategy          _layoutAsset;
        /// <summary>
        /// Inline fallback layout, used whenever no layout asset is assigned.
        /// </summary>
        [SerializeField] private RelativePivotLayoutStrategy _layout = new RelativePivotLayoutStrategy(
            Vector2.right,
            Vector2.up,
            100 * Vector2.right,
            false,
            null,
            false,
            null);
        /// <summary>
        /// Packs two anchors: x and y give the anchor on the tooltip, z and w the anchor on the
        /// target. With these defaults the link leaves the tooltip at (0, 0.645) and reaches the
        /// target at (0.4, 0).
        /// </summary>
        [SerializeField] private Vector4ValueRef             _link = new Vector4ValueRef(
            new Vector4(
                0, 
                0.645f,
                0.4f,
                0));
        [SerializeField] private bool                        _canSkip = true;

        private Action _onUpdateCallback;

        /************************************************/

        public Tutorial Key           => _tutorial;
        public TutorialConditionalTooltip Value   => this;
        
        public Tutorial Tutorial      => _tutorial;
        public TutorialTooltipAsset Tooltip    => _tooltip;
        /// <summary>
        /// An assigned layout asset takes priority; when Safe() yields null, the inline
        /// RelativePivotLayoutStrategy is used.
        /// </summary>
        public ILayoutStrategy Layout => _layoutAsset.Safe() ?? (ILayoutStrategy)_layout;
        public Vector2 LinkTooltipAnchor
        {
            get
            {
                var link = _link.SafeGetOrDefault();
                return new Vector2(link.x, link.y);
            }
        }
        public Vector2 LinkTargetAnchor
        {
            get
            {
                var link = _link.SafeGetOrDefault();
                return new Vector2(link.z, link.w);
            }
        }
        
        public bool CanSkip              => _canSkip;

        /************************************************/

        internal bool EvaluateTrigger() => EvaluateConditions(_triggerConditions);
        internal bool EvaluateValidation() => EvaluateConditions(_validateConditions);

        internal bool TryGetTargetRect(out Rect targetRect)
        {
            // With no target reference there is no rect, so the out value is Rect.zero and the
            // result is false.
            if (_target == null)
            {
                targetRect = Rect.zero;
                return false;
            }
            // Starts from default so the reference fills in a known value; its bool result says
            // whether a world rect was found.
            targetRect = default;
            return _target.TryGetWorldRect(ref targetRect);
        }
        internal bool TryGetOverrideSortingOrder(out int sortingOrder)
        {
            // The stored order is written out even when the flag is false, so callers can apply it
            // either way, as TutorialTooltipItem does.
            sortingOrder = _sortingOrder;
            return _overrideSortingOrder;
        }

        /************************************************/

        public void RegisterUpdateCallback(Action callback, bool toggle)
        {
            // Passing true subscribes and passing false unsubscribes; removal only works with a
            // delegate equal to the one that was added.
            if (toggle)
                _onUpdateCallback += callback;
            else
                _onUpdateCallback -= callback;
        }

        /************************************************/

        private bool EvaluateConditions(List<TutorialCondition> conditions)
        {
            // Stops at the first failing condition.
            foreach (var condition in conditions)
            {
                if (!condition.Evaluate()) 
                    return false;
            }
            return true;
        }

        /************************************************/
        
        private void CallUpdateCallback() => _onUpdateCallback?.Invoke();

        /************************************************/
        
        public void EditorSet(Tutorial tuto, TutorialTooltipAsset tooltip)
        {
            _tutorial = tuto;
            _tooltip = tooltip;
            // Notifies subscribers so that a displayed item picks up the new tutorial and tooltip
            // asset.
            CallUpdateCallback();
        }
    }
}
