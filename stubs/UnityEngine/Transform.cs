// Stand-in for Unity's Transform and RectTransform: a parent chain with position and scale, and a
// rect of sizeDelta around its pivot (anchors are not modelled).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        [SerializeField] private Vector3 _localPosition;
        [SerializeField] private Vector3 _localScale = Vector3.one;

        private Transform _parent;
        private readonly List<Transform> _children = new List<Transform>();

        public Transform parent => _parent;

        public int childCount => _children.Count;
        public Transform GetChild(int index) => _children[index];

        public Vector3 lossyScale => _parent == null ? _localScale : Vector3.Scale(_parent.lossyScale, _localScale);

        public Vector3 position
        {
            get => _parent == null ? _localPosition : _parent.position + Vector3.Scale(_parent.lossyScale, _localPosition);
            set
            {
                if (_parent == null)
                {
                    _localPosition = value;
                    return;
                }
                var scale = _parent.lossyScale;
                var local = value - _parent.position;
                _localPosition = new Vector3(local.x / scale.x, local.y / scale.y, local.z / scale.z);
            }
        }


        public void SetParent(Transform parent, bool worldPositionStays)
        {
            var world = position;
            var wasActive = gameObject.activeInHierarchy;
            _parent?._children.Remove(this);
            _parent = parent;
            parent?._children.Add(this);
            // Only the world position is kept. Unity's SetParent with worldPositionStays also
            // adjusts local scale and rotation, while here the local scale stays and lossyScale
            // follows the new parent.
            if (worldPositionStays) position = world;
            if (wasActive != gameObject.activeInHierarchy) StandIn.Engine.OnActivationChanged(gameObject, gameObject.activeInHierarchy);
        }

        internal void TakeHierarchyOf(Transform other)
        {
            _localPosition = other._localPosition;
            _localScale = other._localScale;
            foreach (var child in other._children.ToArray()) child.SetParent(this, false);
            if (other._parent == null) return;
            other._parent._children[other._parent._children.IndexOf(other)] = this;
            _parent = other._parent;
        }
    }

    public sealed class RectTransform : Transform
    {
        [SerializeField] private Vector2 _sizeDelta;
        [SerializeField] private Vector2 _pivot = new Vector2(0.5f, 0.5f);

        public Vector2 sizeDelta
        {
            get => _sizeDelta;
            set => _sizeDelta = value;
        }

        public Vector2 pivot
        {
            get => _pivot;
            set => _pivot = value;
        }

        public Rect rect => new Rect(-_pivot.x * _sizeDelta.x, -_pivot.y * _sizeDelta.y, _sizeDelta.x, _sizeDelta.y);

        /// <summary>
        /// Bottom-left, top-left, top-right, bottom-right, in world space.
        /// </summary>
        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            // A null or short array throws here, where Unity logs an error and returns.
            var local = rect;
            var scale = lossyScale;
            var origin = position;
            fourCornersArray[0] = origin + Vector3.Scale(scale, new Vector3(local.xMin, local.yMin, 0));
            fourCornersArray[1] = origin + Vector3.Scale(scale, new Vector3(local.xMin, local.yMax, 0));
            fourCornersArray[2] = origin + Vector3.Scale(scale, new Vector3(local.xMax, local.yMax, 0));
            fourCornersArray[3] = origin + Vector3.Scale(scale, new Vector3(local.xMax, local.yMin, 0));
        }
    }
}
