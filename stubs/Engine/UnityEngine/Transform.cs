// Stand-in for UnityEngine: Transform (parent and children, Find by name or path, local and world position, rotation, scale).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        public Transform parent { get { return parentT; } set { SetParent(value, true); } }
        public Transform root { get { return (object)parentT == null ? this : parentT.root; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

        public void SetParent(Transform p, bool worldPositionStays = true)
        {
            if (ReferenceEquals(p, parentT)) return;
            bool was = gameObject.activeInHierarchy;
            Vector3 wp = position, ws = lossyScale;
            Quaternion wr = rotation;
            if ((object)parentT != null) parentT.children.Remove(this);
            parentT = p;
            if ((object)p != null) p.children.Add(this);
            if (worldPositionStays)
            {
                position = wp;
                rotation = wr;
                localScale = (object)p == null ? ws : Div(ws, p.lossyScale);
            }
            gameObject.ActiveChanged(was);
        }

        // A child by name, or a path of names "a/b/c".
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                Transform next = null;
                foreach (Transform c in t.children) if (c.name == part) { next = c; break; }
                if ((object)next == null) return null;
                t = next;
            }
            return t;
        }
        public Transform FindChild(string path) { return Find(path); }

        public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
        /// <summary>
        /// Internal here, while Unity exposes rotation publicly to game code.
        /// </summary>
        internal Quaternion rotation
        {
            get { return (object)parentT == null ? localRotation : parentT.rotation * localRotation; }
            set { localRotation = (object)parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value; }
        }
        public Vector3 lossyScale { get { return (object)parentT == null ? localScale : Vector3.Scale(parentT.lossyScale, localScale); } }
        public Vector3 position
        {
            get { return (object)parentT == null ? localPosition : parentT.TransformPoint(localPosition); }
            set { localPosition = (object)parentT == null ? value : parentT.InverseTransformPoint(value); }
        }

        internal Vector3 TransformPoint(Vector3 p)
        {
            Vector3 v = localPosition + localRotation * Vector3.Scale(localScale, p);
            return (object)parentT == null ? v : parentT.TransformPoint(v);
        }
        internal Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 v = (object)parentT == null ? p : parentT.InverseTransformPoint(p);
            return Div(Quaternion.Inverse(localRotation) * (v - localPosition), localScale);
        }

        static Vector3 Div(Vector3 a, Vector3 b)
        {
            return new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);
        }
    }
}
