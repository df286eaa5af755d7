// Stand-in for the Unity engine (UnityEngine.Transform, RectTransform): hierarchy, positions and the UI rect layout (no rotation).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        [NonSerialized] internal Transform _parent;
        [NonSerialized] internal List<Transform> _children = new List<Transform>();
        internal Vector3 _localPosition;

        public Transform parent
        {
            get { return _parent; }
        }

        public int childCount
        {
            get { return _children.Count; }
        }

        public Vector3 localScale { get; set; } = new Vector3(1f, 1f, 1f);

        public virtual Vector3 localPosition
        {
            get { return _localPosition; }
            set { _localPosition = value; }
        }

        /// <summary>World position: the parent's position plus the local position scaled by the parent's world scale.</summary>
        public Vector3 position
        {
            get { return _parent == null ? localPosition : _parent.position + Mul(_parent.LossyScale, localPosition); }
            set { localPosition = _parent == null ? value : Div(value - _parent.position, _parent.LossyScale); }
        }

        internal Vector3 LossyScale
        {
            get { return _parent == null ? localScale : Mul(_parent.LossyScale, localScale); }
        }

        public Transform GetChild(int index)
        {
            return _children[index];
        }

        /// <summary>Keeps the world position and scale.</summary>
        public void SetParent(Transform parent)
        {
            SetParent(parent, true);
        }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            var worldPosition = position;
            var worldScale = LossyScale;
            if (_parent != null)
            {
                _parent._children.Remove(this);
            }
            _parent = parent;
            if (parent != null)
            {
                parent._children.Add(this);
            }
            if (worldPositionStays)
            {
                position = worldPosition;
                localScale = parent == null ? worldScale : Div(worldScale, parent.LossyScale);
            }
        }

        /// <summary>A direct child by name; "a/b" walks down one level per name.</summary>
        public Transform Find(string name)
        {
            var found = this;
            foreach (var part in name.Split('/'))
            {
                Transform next = null;
                foreach (var child in found._children)
                {
                    if (child.name == part)
                    {
                        next = child;
                        break;
                    }
                }
                if (next == null)
                {
                    return null;
                }
                found = next;
            }
            return found;
        }

        public Transform FindChild(string name)
        {
            return Find(name);
        }

        private static Vector3 Mul(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        }

        private static Vector3 Div(Vector3 a, Vector3 b)
        {
            return new Vector3(b.x == 0f ? a.x : a.x / b.x, b.y == 0f ? a.y : a.y / b.y, b.z == 0f ? a.z : a.z / b.z);
        }
    }

    /// <summary>
    /// Unity's layout model: the rect's size is the parent rect's size times (anchorMax - anchorMin) plus
    /// sizeDelta; its pivot sits at the anchor reference point plus anchoredPosition. A root (or a child of
    /// a plain Transform) lays out in the screen rect (0, 0, Screen.width, Screen.height).
    /// </summary>
    public sealed class RectTransform : Transform
    {
        public enum Edge
        {
            Left,
            Right,
            Top,
            Bottom
        }

        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchoredPosition { get; set; }
        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);

        /// <summary>Lower-left corner relative to the lower-left anchor.</summary>
        public Vector2 offsetMin
        {
            get { return anchoredPosition - Vector2.Scale(sizeDelta, pivot); }
            set
            {
                var delta = value - offsetMin;
                sizeDelta = sizeDelta - delta;
                anchoredPosition = anchoredPosition + Vector2.Scale(delta, new Vector2(1f, 1f) - pivot);
            }
        }

        /// <summary>Upper-right corner relative to the upper-right anchor.</summary>
        public Vector2 offsetMax
        {
            get { return anchoredPosition + Vector2.Scale(sizeDelta, new Vector2(1f, 1f) - pivot); }
            set
            {
                var delta = value - offsetMax;
                sizeDelta = sizeDelta + delta;
                anchoredPosition = anchoredPosition + Vector2.Scale(delta, pivot);
            }
        }

        /// <summary>The rect in its own local space (origin at the pivot).</summary>
        public Rect rect
        {
            get
            {
                var size = Vector2.Scale(ParentRect.size, anchorMax - anchorMin) + sizeDelta;
                return new Rect(-pivot.x * size.x, -pivot.y * size.y, size.x, size.y);
            }
        }

        public override Vector3 localPosition
        {
            get
            {
                var local = AnchorReference + anchoredPosition;
                return new Vector3(local.x, local.y, _localPosition.z);
            }
            set
            {
                anchoredPosition = (Vector2)value - AnchorReference;
                _localPosition.z = value.z;
            }
        }

        private Rect ParentRect
        {
            get { return _parent is RectTransform parentRect ? parentRect.rect : new Rect(0f, 0f, Screen.width, Screen.height); }
        }

        /// <summary>Where the pivot sits in the parent's space when anchoredPosition is zero.</summary>
        private Vector2 AnchorReference
        {
            get
            {
                var parentRect = ParentRect;
                var anchor = anchorMin + Vector2.Scale(anchorMax - anchorMin, pivot);
                return parentRect.min + Vector2.Scale(parentRect.size, anchor);
            }
        }

        /// <summary>Anchors the rect to one parent edge, inset from it, with the given size along that axis.</summary>
        public void SetInsetAndSizeFromParentEdge(Edge edge, float inset, float size)
        {
            var vertical = edge == Edge.Top || edge == Edge.Bottom;
            var end = edge == Edge.Top || edge == Edge.Right;
            var anchor = end ? 1f : 0f;
            var pivotValue = vertical ? pivot.y : pivot.x;
            var offset = end ? -inset - size * (1f - pivotValue) : inset + size * pivotValue;
            anchorMin = With(anchorMin, vertical, anchor);
            anchorMax = With(anchorMax, vertical, anchor);
            sizeDelta = With(sizeDelta, vertical, size);
            anchoredPosition = With(anchoredPosition, vertical, offset);
        }

        private static Vector2 With(Vector2 v, bool y, float value)
        {
            return y ? new Vector2(v.x, value) : new Vector2(value, v.y);
        }
    }
}
