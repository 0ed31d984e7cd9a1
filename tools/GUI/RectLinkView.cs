using UnityEngine;

namespace Rentetor.Tools.GUI
{
    /// <summary>
    /// The line from a rect to another: it spans the anchor point of the start rect and the anchor
    /// point of the end rect.
    /// </summary>
    public class RectLinkView : MonoBehaviour
    {
        public struct SRectLink
        {
            public Vector2 StartAnchor;
            public Vector2 EndAnchor;
            public Rect Start;
            public Rect End;
        }

        [SerializeField] private RectTransform _line;

        /// <summary>
        /// The line is placed at once; animate is for a view that eases it in.
        /// </summary>
        public void SetLink(SRectLink link, bool animate)
        {
            var start = link.Start.position + Vector2.Scale(link.Start.size, link.StartAnchor);
            var end = link.End.position + Vector2.Scale(link.End.size, link.EndAnchor);
            _line.ApplyWorldRect(Rect.MinMaxRect(
                System.Math.Min(start.x, end.x), System.Math.Min(start.y, end.y),
                System.Math.Max(start.x, end.x), System.Math.Max(start.y, end.y)));
        }
    }
}
