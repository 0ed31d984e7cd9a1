/*
 * Reads and writes world-space rects of RectTransforms. Providers fill a rect passed by ref and
 * report whether they could, so the caller's rect stays as a fallback. The reference asset
 * forwards to whichever provider is registered, and the extensions read, apply and move world
 * rects.
 */
using System;
using Rentetor.Tools.References;
using UnityEngine;

namespace Rentetor.Tools.GUI
{
    public interface IRectProvider
    {
        bool TryGetWorldRect(ref Rect rect);
    }

    /// <summary>
    /// The world rect of a RectTransform, while it is active in the scene.
    /// </summary>
    [Serializable]
    public class RectTransformProvider : IRectProvider
    {
        [SerializeField] private RectTransform _rectTransform;

        public bool TryGetWorldRect(ref Rect rect)
        {
            if (_rectTransform == null || !_rectTransform.gameObject.activeInHierarchy) return false;
            rect = _rectTransform.GetWorldRect();
            return true;
        }
    }

    public class RectProviderReference : Reference<IRectProvider>
    {
        /// <summary>
        /// False with no provider registered, leaving rect unchanged.
        /// </summary>
        public bool TryGetWorldRect(ref Rect rect) => TryGetValue(out var provider) && provider.TryGetWorldRect(ref rect);
    }

    public static class RectExtensions
    {
        public static Rect GetWorldRect(this RectTransform rectTransform)
        {
            var corners = new Vector3[4];
            rectTransform.GetWorldCorners(corners);
            // Unity lists world corners clockwise from bottom-left, so corners 0 and 2 are
            // opposite; z is dropped.
            return Rect.MinMaxRect(corners[0].x, corners[0].y, corners[2].x, corners[2].y);
        }

        public static void ApplyWorldRect(this RectTransform rectTransform, Rect worldRect)
        {
            var scale = rectTransform.lossyScale;
            // World size is divided by the lossy scale, so a world width of 200 at scale 2 gives
            // 100.
            rectTransform.sizeDelta = new Vector2(worldRect.width / scale.x, worldRect.height / scale.y);
            // The transform's position is its pivot point: rect (0, 0, 200, 100) with pivot (0.5,
            // 0.5) puts it at (100, 50).
            rectTransform.position = worldRect.position + Vector2.Scale(worldRect.size, rectTransform.pivot);
        }

        /// <summary>
        /// Moves the rect so its pivot point lands on position, keeping its size.
        /// </summary>
        public static Rect SetPositionByPivot(this Rect rect, Vector2 pivot, Vector2 position)
        {
            // Size (200, 100), pivot (0.5, 0.5) and position (100, 50) give a rect starting at (0,
            // 0).
            rect.position = position - Vector2.Scale(rect.size, pivot);
            return rect;
        }

        /// <summary>
        /// Shared edges count as inside.
        /// </summary>
        public static bool Contains(this Rect rect, Rect other) =>
            other.xMin >= rect.xMin && other.yMin >= rect.yMin && other.xMax <= rect.xMax && other.yMax <= rect.yMax;
    }
}
