/*
 * Pooled on-screen item that shows one TutorialConditionalTooltip next to its target rect.
 * SetValue binds a tooltip, fills the view, fades in only when a target rect exists and lays the
 * item out. LateUpdate then repeats the layout only when the target or the item's own rect has
 * moved. The item serves as the layout context for the tooltip's strategy, and it sends button
 * clicks to the factory while tooltip updates re-run SetValue. TutorialTooltipSpawner takes it
 * from a pool, calls SetValue, and calls ReleaseTooltip before freeing it.
 */
using System.Collections;
using Rentetor.Tools.Audio;
using Rentetor.Tools.GUI;
using Rentetor.Tools.GUI.Popups.Layout;
using Rentetor.Tools.ValueTarget;
using UnityEngine;

namespace Rentetor.Tools.Tutorials
{
    [AddComponentMenu("Rentetor/Tutorials/" + nameof(TutorialTooltipItem))]
    internal class TutorialTooltipItem : MonoBehaviour, IPoolable, IPopupLayoutElement, ILayoutContext
    {
        
        [SerializeField] private TutorialFactory     _factory;
        [SerializeField] private LButton             _button;
        /// <summary>
        /// Optional bounds that laid-out rects are checked against in IsValid.
        /// </summary>
        [SerializeField] private RectProviderReference _constraint;

        [SerializeField] private BoolTarget           _canSkip;
        [SerializeField] private CanvasFade           _fade;
        [SerializeField] private Canvas               _canvas;
        [SerializeField] private TutorialTooltipView  _view;
        [SerializeField] private RectLinkView         _link;
        /// <summary>
        /// Moved onto the target's world rect in ComputeLayout.
        /// </summary>
        [SerializeField] private RectTransform _targetRect;
        /// <summary>
        /// The rect that SetAnchoredPosition moves when the layout strategy places the tooltip.
        /// </summary>
        [SerializeField] private RectTransform _tooltipRect;

        /************************************************/
        
        [SerializeField] private AudioPlayer   _audioPlayer;
        [SerializeField] private AudioEvent    _sfx;

        /************************************************/

        private TutorialConditionalTooltip        _tooltip;

        /************************************************/

        private System.Action _onTutoUpdateCallback;
        /// <summary>
        /// Delegates built once on first use, so the instance added to the tooltip and the button
        /// is the same one removed later.
        /// </summary>
        private System.Action _onClickCallback;

        /************************************************/

        private Rect _lastItemRect;
        /// <summary>
        /// The target rect and tooltip rect from the last layout; UpdateLayout skips the layout
        /// while both still match.
        /// </summary>
        private Rect _lastTooltipRect;

        /************************************************/

        private System.Action OnTutoUpdateCallback   => _onTutoUpdateCallback  ??= OnTutoUpdate;

        private System.Action OnClickCallback        => _onClickCallback       ??= OnClick;
        /************************************************/

        public void SetValue(TutorialConditionalTooltip tooltip)
        {
            // Unsubscribes from the previous tooltip before swapping it, and resubscribes only
            // while active, because OnEnable subscribes otherwise.
            RegisterTooltip(false);
            _tooltip = tooltip;
            if(isActiveAndEnabled) RegisterTooltip(true);
            
            // Binding null fades the item out and stops here; ResetElement relies on this.
            if (tooltip.IsNull())
            {
                _fade.SafeFade(false);
                return;
            }
            
            _view.SetValue(tooltip.Tooltip);

            _button.SafeSetInteractable(tooltip.CanSkip);
            _canSkip.SafeSetValue(tooltip.CanSkip);
            
            // Without a target rect the item stays faded out, and neither layout nor sound runs.
            var tooltipHasTarget = TryGetTargetRect(out var targetRect);
            _fade.SafeFade(tooltipHasTarget);
            if (!tooltipHasTarget) return;
            
            ComputeLayout(targetRect);
        
            // Played on every SetValue that finds a target, which includes refreshes coming from
            // OnTutoUpdate.
            _audioPlayer.SafePlay(_sfx);
        }

        /************************************************/

        public IEnumerator ReleaseTooltip()
        {
            // Disabling stops LateUpdate and, through OnDisable, drops the click and tooltip
            // subscriptions before the fade-out routine is returned for the caller to run.
            this.SafeSetEnabled(false);
            return Fade(false);
        }
        
        /************************************************/

        private void OnEnable()
        {
            Register(true);
        }
        
        /************************************************/

        private void LateUpdate() => UpdateLayout();

        /************************************************/

        private void OnDisable()
        {
            Register(false);
        }
        
        /************************************************/
        
        private void Register(bool toggle)
        {
            _button.ListenClick(OnClickCallback, toggle);
            RegisterTooltip(toggle);
        }

        /************************************************/

        private void RegisterTooltip(bool toggle)
        {
            if(_tooltip.IsNull()) return;
            _tooltip.RegisterUpdateCallback(OnTutoUpdateCallback, toggle);
        }

        /************************************************/

        private bool TryGetTargetRect(out Rect targetRect)
        {
            return _tooltip.TryGetTargetRect(out targetRect);
        }
        
        /************************************************/

        private void UpdateLayout()
        {
            var tooltipHasTarget = TryGetTargetRect(out var targetRect);
            if (!tooltipHasTarget)
            {
                // Clearing the caches forces a full layout once the target comes back.
                _lastItemRect = default;
                _lastTooltipRect = default;
                _fade.SafeFade(false);
                return;
            }
            _fade.SafeFade(true);
            
            // Nothing has moved since the last layout, so it is skipped.
            if (_lastItemRect == targetRect && _lastTooltipRect == GetRect()) return;
        
            ComputeLayout(targetRect);
        }

        /************************************************/

        private void ComputeLayout(Rect targetRect)
        {
            // The target rect is cached before the layout and the tooltip rect after it, so both
            // match what the next UpdateLayout compares.
            _lastItemRect = targetRect;
            
            _canvas.overrideSorting = _tooltip.TryGetOverrideSortingOrder(out var sortingOrder);
            _canvas.sortingOrder = sortingOrder;
            
            _targetRect.ApplyWorldRect(targetRect);
            
            // Passes this item as the context; GetPreviousRect, IsValid, TryGetConstraintRect and
            // SetAnchoredPosition below are the members it exposes to the strategy.
            _tooltip.Layout.ApplyLayout(this);
            _lastTooltipRect = GetRect();

            // Drawn last so the link starts from the tooltip's final rect.
            _link.SetLink(new RectLinkView.SRectLink() {
                StartAnchor = _tooltip.LinkTooltipAnchor,
                EndAnchor   = _tooltip.LinkTargetAnchor,
                Start       = _lastTooltipRect,
                End         = targetRect,
            }, false);
        }

        /************************************************/

        private void ValidateTooltip() => _factory.ValidateTooltip(_tooltip);

        /************************************************/
        
        private void OnClick() => ValidateTooltip();
        private void OnTutoUpdate() => SetValue(_tooltip);

        /************************************************/
        
        /************************************************/
        /************************************************/

        public void Prepare()
        {
            enabled = true;
        }

        public void ResetElement()
        {
            SetValue(null);
            enabled = false;
        }

        /// <summary>
        /// Measures the view's world rect, or returns default when its transform is not a
        /// RectTransform.
        /// </summary>
        public Rect GetRect() => (_view.transform as RectTransform)?.GetWorldRect() ?? default;

        public Vector2 GetScale() => (_view.transform as RectTransform)?.lossyScale ?? Vector2.one;

        /// <summary>
        /// Keeps the rect's size and moves it so that the point at the given pivot lands on the
        /// given position.
        /// </summary>
        public void SetAnchoredPosition(Vector2 position, Vector2 pivot)
        {
            var worldRect = _tooltipRect.GetWorldRect();
            worldRect = worldRect.SetPositionByPivot(pivot, position);
            _tooltipRect.ApplyWorldRect(worldRect);
        }

        public IPopupLayoutElement Popup => this;
        public ILayoutStrategy CurrentStrategy
        {
            get => _tooltip.Layout;
            // Assignments are ignored; the strategy always comes from the bound tooltip.
            set { }
        }

        public IEnumerator Fade(bool fadeIn) => _fade.FadeRoutine(fadeIn);

        /// <summary>
        /// Contributes no components.
        /// </summary>
        public void FillComponents<T>(System.Collections.Generic.List<T> components)
        {
        }

        #region ILayoutContext
        public Rect GetPreviousRect()
        {
            // Returns the target rect, or whatever TryGetTargetRect left in it when no target is
            // found.
            TryGetTargetRect(out var rect);
            return rect;
        }

        public bool IsValid(Rect worldRect)
        {
            // Without a constraint every rect is valid; otherwise constraintRect.Contains decides.
            return !TryGetConstraintRect(out var constraintRect) 
                   || constraintRect.Contains(worldRect);
        }

        public bool TryGetConstraintRect(out Rect constraintRect)
        {
            // Mirrors TutorialConditionalTooltip.TryGetTargetRect: with no reference the result is
            // Rect.zero and false.
            if (_constraint == null)
            {
                constraintRect = Rect.zero;
                return false;
            }
            constraintRect = default;
            return _constraint.TryGetWorldRect(ref constraintRect);
        }
        #endregion
    }
}
