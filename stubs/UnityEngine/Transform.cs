// Stand-in for Unity's Transform and RectTransform: parent, ordered children and a plain layout (position = parent's position + local; no rotation or scale maths).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform m_Parent;
        internal readonly List<Transform> m_Children = new List<Transform>();
        Vector3 m_LocalPosition = Vector3.zero;
        Vector3 m_LocalScale = Vector3.one;
        Vector3 m_LocalEulerAngles = Vector3.zero;

        internal void CopyLayout(Transform from)
        {
            m_LocalPosition = from.m_LocalPosition;
            m_LocalScale = from.m_LocalScale;
            m_LocalEulerAngles = from.m_LocalEulerAngles;
            if (this is RectTransform to && from is RectTransform rt) to.sizeDelta = rt.sizeDelta;
        }

        public Transform parent
        {
            get => m_Parent;
            set => SetParent(value);
        }

        public Transform root => m_Parent is null ? this : m_Parent.root;

        public int childCount => m_Children.Count;

        public Transform GetChild(int index)
        {
            if (index < 0 || index >= m_Children.Count) throw new UnityException("Transform child out of bounds");
            return m_Children[index];
        }

        public IEnumerator GetEnumerator() => m_Children.ToArray().GetEnumerator();

        public void SetParent(Transform p) => SetParent(p, true);

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, m_Parent)) return;
            if (!(p is null) && p.IsChildOf(this))
            {
                Debug.LogError("Cannot make a transform a child of itself or of its own child.");
                return;
            }
            Vector3 world = position;
            GameObject go = gameObject;
            Lifecycle.ChangeActivity(go, () =>
            {
                m_Parent?.m_Children.Remove(this);
                m_Parent = p;
                p?.m_Children.Add(this);
            });
            if (worldPositionStays) position = world;
        }

        public bool IsChildOf(Transform other)
        {
            for (Transform t = this; !(t is null); t = t.m_Parent)
                if (ReferenceEquals(t, other)) return true;
            return false;
        }

        /// <summary>
        /// A root always gives 0 here; Unity gives a root's index among the scene's root objects.
        /// </summary>
        public int GetSiblingIndex() => m_Parent is null ? 0 : m_Parent.m_Children.IndexOf(this);

        public void SetSiblingIndex(int index)
        {
            // Roots are left in place here, while Unity reorders them among the scene's root
            // objects.
            if (m_Parent is null) return;
            List<Transform> list = m_Parent.m_Children;
            list.Remove(this);
            list.Insert(System.Math.Clamp(index, 0, list.Count), this);
        }

        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

        public void SetAsFirstSibling() => SetSiblingIndex(0);

        // A child by name, or a "a/b" path below this transform; inactive children too.
        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                Transform next = null;
                foreach (Transform child in t.m_Children)
                {
                    if (child.name == part)
                    {
                        next = child;
                        break;
                    }
                }
                if (next is null) return null;
                t = next;
            }
            return t;
        }

        internal Transform FindActiveChild(string n)
        {
            foreach (Transform child in m_Children)
                if (child.name == n && child.gameObject.activeSelf) return child;
            return null;
        }

        public Vector3 localPosition
        {
            get => m_LocalPosition;
            set => m_LocalPosition = value;
        }

        public Vector3 position
        {
            get => m_Parent is null ? m_LocalPosition : m_Parent.position + m_LocalPosition;
            set => m_LocalPosition = m_Parent is null ? value : value - m_Parent.position;
        }

        public Vector3 localScale
        {
            get => m_LocalScale;
            set => m_LocalScale = value;
        }

        public Vector3 localEulerAngles
        {
            get => m_LocalEulerAngles;
            set => m_LocalEulerAngles = value;
        }

        public Vector3 eulerAngles
        {
            get => m_Parent is null ? m_LocalEulerAngles : m_Parent.eulerAngles + m_LocalEulerAngles;
            set => m_LocalEulerAngles = m_Parent is null ? value : value - m_Parent.eulerAngles;
        }

        /// <summary>
        /// Always world up in this stub, whatever the rotation; Unity's up turns with the
        /// transform's rotation.
        /// </summary>
        public Vector3 up => Vector3.up;
    }

    // A UI node's transform: anchoredPosition is the local x/y (anchors and pivot at the centre); rect comes from sizeDelta.
    public sealed class RectTransform : Transform
    {
        public Vector2 sizeDelta;

        public Vector2 anchoredPosition
        {
            get => localPosition;
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }

        public Rect rect => new Rect(-sizeDelta.x / 2f, -sizeDelta.y / 2f, sizeDelta.x, sizeDelta.y);
    }
}
