// Stand-in for Unity's Transform and RectTransform: hierarchy, local and world position, rotation and
// scale, sibling order and Find(path). On a blank object Find makes the blank child it is asked for.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        [System.NonSerialized] internal Transform m_Parent;
        [System.NonSerialized] internal readonly List<Transform> children = new List<Transform>();
        internal Vector3 m_LocalPosition;
        internal Quaternion m_LocalRotation = Quaternion.identity;
        internal Vector3 m_LocalScale = Vector3.one;

        public Transform parent { get => m_Parent; set => SetParent(value, true); }
        public Transform root { get { var t = this; while (t.m_Parent != null) t = t.m_Parent; return t; } }
        public int childCount => children.Count;
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

        public Vector3 localPosition { get => m_LocalPosition; set => m_LocalPosition = value; }
        public Quaternion localRotation { get => m_LocalRotation; set => m_LocalRotation = value; }
        public Vector3 localScale { get => m_LocalScale; set => m_LocalScale = value; }

        public Vector3 position
        {
            get => m_Parent == null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition);
            set => m_LocalPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation;
            set => m_LocalRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value;
        }
        public Vector3 lossyScale => m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale);
        public Vector3 up { get => rotation * Vector3.up; set => rotation = Quaternion.FromToRotation(Vector3.up, value); }

        public Vector3 TransformPoint(Vector3 p)
        {
            var local = m_LocalPosition + m_LocalRotation * Vector3.Scale(m_LocalScale, p);
            return m_Parent == null ? local : m_Parent.TransformPoint(local);
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            var q = m_Parent == null ? p : m_Parent.InverseTransformPoint(p);
            q = Quaternion.Inverse(m_LocalRotation) * (q - m_LocalPosition);
            return new Vector3(Div(q.x, m_LocalScale.x), Div(q.y, m_LocalScale.y), Div(q.z, m_LocalScale.z));
        }
        static float Div(float a, float b) => b == 0 ? 0 : a / b;

        public void Translate(Vector3 translation) => position += rotation * translation;
        public void Rotate(Vector3 eulers) => m_LocalRotation = m_LocalRotation * Quaternion.Euler(eulers);

        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            var go = gameObject;
            bool was = go.activeInHierarchy && !go.asset;
            Vector3 wp = position; Quaternion wr = rotation; Vector3 ws = lossyScale;
            SetParentInternal(p, false);
            if (worldPositionStays)
            {
                position = wp; rotation = wr;
                var ps = p == null ? Vector3.one : p.lossyScale;
                m_LocalScale = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
            }
            go.SetAssetRecursive(p != null ? p.gameObject.asset : false);
            if (p != null && !go.asset) go.sceneHandle = p.gameObject.sceneHandle;
            bool now = go.activeInHierarchy && !go.asset;
            if (was != now) Engine.ActiveChanged(go, now);
        }
        internal void SetParentInternal(Transform p, bool keep)
        {
            if (m_Parent != null) m_Parent.children.Remove(this);
            else Engine.roots.Remove(gameObject);
            m_Parent = p;
            if (p != null) p.children.Add(this);
            else if (Engine.registered.Contains(gameObject)) Engine.roots.Add(gameObject);
        }

        public int GetSiblingIndex() => m_Parent == null ? Engine.roots.IndexOf(gameObject) : m_Parent.children.IndexOf(this);
        /// <summary>
        /// A root object keeps its place here, while Unity reorders root objects too.
        /// </summary>
        public void SetSiblingIndex(int index)
        {
            var list = m_Parent?.children;
            if (list == null) return;
            list.Remove(this);
            list.Insert(Mathf.Clamp(index, 0, list.Count), this);
        }
        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

        /// <summary>
        /// On a blank object a missing path builds the blank children it names, while Unity returns
        /// null for a path that is not found.
        /// </summary>
        public Transform Find(string n)
        {
            var found = FindExisting(n);
            if (found != null || !gameObject.blank) return found;
            var t = this;
            foreach (var part in n.Split('/'))
            {
                var next = t.children.FirstOrDefault(c => c.gameObject.name == part && !c.gameObject.destroyed);
                if (next == null)
                {
                    var go = new GameObject(part, true) { blank = true, layer = t.gameObject.layer };
                    go.transform.SetParentInternal(t, false);
                    go.SetAssetRecursive(t.gameObject.asset);
                    go.sceneHandle = t.gameObject.sceneHandle;
                    Engine.Register(go);
                    next = go.transform;
                }
                t = next;
            }
            return t;
        }
        internal Transform FindExisting(string n)
        {
            var t = this;
            foreach (var part in n.Split('/'))
            {
                t = t.children.FirstOrDefault(c => c.gameObject.name == part && !c.gameObject.destroyed);
                if (t == null) return null;
            }
            return t;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100, 100);
        public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
        public Vector2 pivot = new Vector2(0.5f, 0.5f);
        /// <summary>
        /// Size comes from sizeDelta alone; Unity also stretches it by the anchor span times the
        /// parent's size.
        /// </summary>
        public Rect rect => new Rect(-sizeDelta.x * pivot.x, -sizeDelta.y * pivot.y, sizeDelta.x, sizeDelta.y);
    }
}
