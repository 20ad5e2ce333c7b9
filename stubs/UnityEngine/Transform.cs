// Stand-in for the Unity engine: Transform, the position, rotation and scale hierarchy.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Transform() { }

        internal Vector3 lpos;
        internal Quaternion lrot = Quaternion.identity;
        internal Vector3 lscale = Vector3.one;
        [NonSerialized] internal Transform parentT;
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get => lpos; set => lpos = value; }
        public Quaternion localRotation { get => lrot; set => lrot = value; }
        public Vector3 localScale { get => lscale; set => lscale = value; }

        public Vector3 position
        {
            get => parentT == null ? lpos : parentT.TransformPoint(lpos);
            set => lpos = parentT == null ? value : parentT.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parentT == null ? lrot : Quaternion.Mul(parentT.rotation, lrot);
            set => lrot = parentT == null ? value : Quaternion.Mul(Quaternion.Inverse(parentT.rotation), value);
        }

        /// <summary>
        /// Multiplies the local scales axis by axis up the parent chain and leaves rotation out;
        /// Unity derives lossyScale from the world matrix, so the two differ when a rotated child
        /// sits under a parent scaled unevenly.
        /// </summary>
        public Vector3 lossyScale => parentT == null ? lscale : Vector3.Scale(parentT.lossyScale, lscale);

        public Transform parent
        {
            get => parentT;
            set
            {
                // As Unity, a transform is not made a child of itself or of its own descendant.
                for (Transform t = value; t != null; t = t.parentT) if (t == this) return;
                Vector3 pos = position, scale = lossyScale;
                Quaternion rot = rotation;
                SetParentRaw(value);
                position = pos;
                rotation = rot;
                Vector3 ps = parentT == null ? Vector3.one : parentT.lossyScale;
                lscale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
                Engine.RefreshTree(go);
            }
        }

        internal void SetParentRaw(Transform p)
        {
            parentT?.children.Remove(this);
            parentT = p;
            p?.children.Add(this);
        }

        public int childCount => children.Count;
        public int GetChildCount() => children.Count;
        public Transform GetChild(int index) => children[index];

        // A direct child by name, or a path "a/b" of direct children.
        public Transform FindChild(string name)
        {
            Transform t = this;
            foreach (var part in name.Split('/'))
            {
                t = t.children.Find(c => c.name == part);
                if (t == null) return null;
            }
            return t;
        }

        public void Translate(Vector3 translation) => position = position + Quaternion.Rotate(rotation, translation);
        public void Translate(float x, float y, float z) => Translate(new Vector3(x, y, z));
        public void Rotate(Vector3 axis, float angle) => lrot = Quaternion.Mul(lrot, Quaternion.AngleAxis(angle, axis));

        internal Vector3 TransformPoint(Vector3 p)
        {
            Vector3 v = lpos + Quaternion.Rotate(lrot, Vector3.Scale(lscale, p));
            return parentT == null ? v : parentT.TransformPoint(v);
        }

        internal Vector3 InverseTransformPoint(Vector3 w)
        {
            Vector3 p = parentT == null ? w : parentT.InverseTransformPoint(w);
            Vector3 v = Quaternion.Rotate(Quaternion.Inverse(lrot), p - lpos);
            return new Vector3(Div(v.x, lscale.x), Div(v.y, lscale.y), Div(v.z, lscale.z));
        }

        internal Vector3 TransformDirection(Vector3 d) => Quaternion.Rotate(rotation, d);

        static float Div(float a, float b) => b == 0f ? 0f : a / b;
    }
}
