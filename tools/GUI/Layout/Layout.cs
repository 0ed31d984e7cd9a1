/*
 * Places a popup element against a previous rect. A strategy reads the element and the rects from
 * a context, moves the element once, then checks the result with the context's IsValid. Only when
 * that check fails and the context has a constraint rect does it move the element a second time.
 * LayoutStrategy is the asset form of the same contract.
 */
using System;
using UnityEngine;

namespace Rentetor.Tools.GUI.Popups.Layout
{
    /// <summary>
    /// What a layout strategy moves: world rect and scale of the element, and its placement.
    /// </summary>
    public interface IPopupLayoutElement
    {
        Rect GetRect();
        Vector2 GetScale();
        void SetAnchoredPosition(Vector2 position, Vector2 pivot);
    }

    public interface ILayoutContext
    {
        IPopupLayoutElement Popup { get; }
        Rect GetPreviousRect();
        bool IsValid(Rect worldRect);
        bool TryGetConstraintRect(out Rect constraintRect);
    }

    public interface ILayoutStrategy
    {
        void ApplyLayout(ILayoutContext context);
    }

    public abstract class LayoutStrategy : RentetorScriptableObject, ILayoutStrategy
    {
        public abstract void ApplyLayout(ILayoutContext context);
    }

    /// <summary>
    /// Puts the element's pivot on a relative point of the previous rect, plus an offset scaled
    /// like the element. Where the result is not valid, each axis whose fit flag is set is pushed
    /// back inside the constraint rect, less its padding.
    /// </summary>
    [Serializable]
    public class RelativePivotLayoutStrategy : ILayoutStrategy
    {
        [SerializeField] private Vector2 _relativePosition;
        [SerializeField] private Vector2 _pivot;
        [SerializeField] private Vector2 _offset;
        [SerializeField] private bool _fitHorizontally;
        [SerializeField] private RectOffset _horizontalPadding;
        [SerializeField] private bool _fitVertically;
        [SerializeField] private RectOffset _verticalPadding;

        public RelativePivotLayoutStrategy(Vector2 relativePosition, Vector2 pivot, Vector2 offset,
            bool fitHorizontally, RectOffset horizontalPadding, bool fitVertically, RectOffset verticalPadding)
        {
            _relativePosition = relativePosition;
            _pivot = pivot;
            _offset = offset;
            _fitHorizontally = fitHorizontally;
            _horizontalPadding = horizontalPadding;
            _fitVertically = fitVertically;
            _verticalPadding = verticalPadding;
        }

        public void ApplyLayout(ILayoutContext context)
        {
            var element = context.Popup;
            var previous = context.GetPreviousRect();
            // Previous rect at (100, 50) sized (200, 40), relative position (1, 0.5), offset (10,
            // 0) and element scale 2 give (300, 70) + (20, 0) = (320, 70).
            var position = previous.position + Vector2.Scale(previous.size, _relativePosition) + Vector2.Scale(_offset, element.GetScale());
            element.SetAnchoredPosition(position, _pivot);

            var rect = element.GetRect();
            // A valid first placement, or no constraint rect, ends the layout with no second move.
            if (context.IsValid(rect) || !context.TryGetConstraintRect(out var constraint)) return;
            var shift = Vector2.zero;
            // Each axis is shifted on its own; an axis whose fit flag is off keeps a shift of 0.
            if (_fitHorizontally) shift.x = Shift(rect.xMin, rect.xMax, Inside(constraint, _horizontalPadding), true);
            if (_fitVertically) shift.y = Shift(rect.yMin, rect.yMax, Inside(constraint, _verticalPadding), false);
            // The shift is added to the position of the first call, not to the measured rect.
            element.SetAnchoredPosition(position + shift, _pivot);
        }

        /// <summary>
        /// A null padding fits against the whole constraint rect.
        /// </summary>
        private static Rect Inside(Rect constraint, RectOffset padding) => padding == null ? constraint : padding.Remove(constraint);

        private static float Shift(float min, float max, Rect bounds, bool horizontal)
        {
            var low = horizontal ? bounds.xMin : bounds.yMin;
            var high = horizontal ? bounds.xMax : bounds.yMax;
            // Bounds 0 to 100 with the element at 80 to 120 give max(-20, -80) = -20, so it ends
            // at 60 to 100; at -10 to 120, too wide to fit, they give max(-20, 10) = 10, so the
            // low edge wins.
            if (max > high) return Math.Max(high - max, low - min);
            // Only a low edge below the bounds remains; pushing it up by low - min brings it onto
            // the bound.
            return min < low ? low - min : 0f;
        }
    }
}
