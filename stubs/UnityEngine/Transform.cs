// Stand-in for UnityEngine's Transform: parent and ordered children, Find by path, local and world position/rotation/scale.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space { World = 0, Self = 1 }

    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform mParent;
        Vector3 mLocalPosition;
        Quaternion mLocalRotation = Quaternion.identity;
        Vector3 mLocalScale = Vector3.one;

        internal Transform() { }

        // Raw hierarchy links, used when building clones and templates and when destroying.
        internal void Attach(Transform p) { mParent = p; p.children.Add(this); }
        internal void Detach() { mParent = null; }
        internal void CopyLocal(Transform from) { mLocalPosition = from.mLocalPosition; mLocalRotation = from.mLocalRotation; mLocalScale = from.mLocalScale; }

        public bool hasChanged { get; set; } = true;

        // Hierarchy
        public Transform parent { get => mParent; set => SetParent(value, true); }
        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == this) return;
            if ((object)p == (object)mParent) return;
            for (Transform t = p; t != null; t = t.mParent) if (t == this) { Debug.LogError("Cannot parent a transform to its own child"); return; }
            Vector3 wp = position; Quaternion wr = rotation; Vector3 ws = lossyScale;
            bool wasActive = go.activeInHierarchy;
            if (mParent != null) mParent.children.Remove(this);
            else Engine.RemoveRoot(go);
            mParent = p;
            if (p != null)
            {
                p.children.Add(this);
                if (go.asset != p.go.asset) Engine.ChangeAssetState(go, p.go.asset);
            }
            else if (!go.asset) Engine.AddRoot(go);
            if (worldPositionStays)
            {
                position = wp; rotation = wr;
                Vector3 ps = p != null ? p.lossyScale : Vector3.one;
                mLocalScale = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
            }
            hasChanged = true;
            bool nowActive = go.activeInHierarchy;
            if (!wasActive && nowActive) Engine.Activate(go);
            else if (wasActive && !nowActive) Engine.Deactivate(go);
        }
        static float Div(float a, float b) => b == 0f ? a : a / b;

        public Transform root { get { Transform t = this; while (t.mParent != null) t = t.mParent; return t; } }
        public int childCount => children.Count;
        public Transform GetChild(int index)
        {
            if (index < 0 || index >= children.Count) throw new UnityException("Transform child out of bounds");
            return children[index];
        }
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
        public void SetSiblingIndex(int index)
        {
            // A root transform keeps its place in this stub. In Unity, SetSiblingIndex on a root
            // transform also reorders the root objects of its scene.
            if (mParent == null) return;
            mParent.children.Remove(this);
            mParent.children.Insert(Mathf.Clamp(index, 0, mParent.children.Count), this);
        }

        // Find a descendant by a path of names ("A/B/C"), inactive ones included.
        public Transform Find(string path)
        {
            if (path == null) return null;
            if (path.Length == 0) return this;
            Transform t = this;
            foreach (var part in path.Split('/'))
            {
                if (part.Length == 0) continue;
                if (part == "..") { t = t.mParent; if (t == null) return null; continue; }
                Transform next = null;
                foreach (var c in t.children) if (!c.go.destroyed && c.go.name == part) { next = c; break; }
                if (next == null) return null;
                t = next;
            }
            return t;
        }
        public Transform FindChild(string path) => Find(path);

        // Local values
        public Vector3 localPosition { get => mLocalPosition; set { mLocalPosition = value; hasChanged = true; } }
        public Quaternion localRotation { get => mLocalRotation; set { mLocalRotation = Quaternion.Normalize(value); hasChanged = true; } }
        public Vector3 localScale { get => mLocalScale; set { mLocalScale = value; hasChanged = true; } }
        public Vector3 localEulerAngles { get => mLocalRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }

        // World values
        public Matrix4x4 localToWorldMatrix
        {
            get
            {
                Matrix4x4 m = Matrix4x4.TRS(mLocalPosition, mLocalRotation, mLocalScale);
                return mParent != null ? mParent.localToWorldMatrix * m : m;
            }
        }
        public Matrix4x4 worldToLocalMatrix => localToWorldMatrix.inverse;

        public Vector3 position
        {
            get => mParent != null ? mParent.localToWorldMatrix.MultiplyPoint3x4(mLocalPosition) : mLocalPosition;
            set => localPosition = mParent != null ? mParent.worldToLocalMatrix.MultiplyPoint3x4(value) : value;
        }
        public Quaternion rotation
        {
            get => mParent != null ? mParent.rotation * mLocalRotation : mLocalRotation;
            set => localRotation = mParent != null ? Quaternion.Inverse(mParent.rotation) * value : value;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 lossyScale => mParent != null ? Vector3.Scale(mParent.lossyScale, mLocalScale) : mLocalScale;

        public Vector3 right { get => rotation * Vector3.right; set => rotation = Quaternion.FromToRotation(Vector3.right, value); }
        public Vector3 up { get => rotation * Vector3.up; set => rotation = Quaternion.FromToRotation(Vector3.up, value); }
        public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }

        public Vector3 TransformPoint(Vector3 p) => localToWorldMatrix.MultiplyPoint3x4(p);
        public Vector3 TransformPoint(float x, float y, float z) => TransformPoint(new Vector3(x, y, z));
        public Vector3 InverseTransformPoint(Vector3 p) => worldToLocalMatrix.MultiplyPoint3x4(p);
        public Vector3 InverseTransformPoint(float x, float y, float z) => InverseTransformPoint(new Vector3(x, y, z));
        public Vector3 TransformDirection(Vector3 d) => rotation * d;
        public Vector3 InverseTransformDirection(Vector3 d) => Quaternion.Inverse(rotation) * d;

        public void Translate(Vector3 t) => Translate(t, Space.Self);
        public void Translate(Vector3 t, Space space) { if (space == Space.World) position += t; else position += TransformDirection(t); }
        public void Translate(float x, float y, float z) => Translate(new Vector3(x, y, z), Space.Self);
        public void Translate(float x, float y, float z, Space space) => Translate(new Vector3(x, y, z), space);
        public void Translate(Vector3 t, Transform relativeTo) { if (relativeTo != null) position += relativeTo.TransformDirection(t); else position += t; }
        public void Rotate(Vector3 euler) => Rotate(euler, Space.Self);
        public void Rotate(Vector3 euler, Space space)
        {
            Quaternion q = Quaternion.Euler(euler);
            if (space == Space.Self) localRotation = localRotation * q;
            else rotation = rotation * (Quaternion.Inverse(rotation) * q * rotation);
        }
        public void Rotate(float x, float y, float z) => Rotate(new Vector3(x, y, z), Space.Self);
        public void Rotate(float x, float y, float z, Space space) => Rotate(new Vector3(x, y, z), space);
        public void Rotate(Vector3 axis, float angle) => Rotate(axis, angle, Space.Self);
        public void Rotate(Vector3 axis, float angle, Space space)
        {
            if (space == Space.Self) localRotation = localRotation * Quaternion.AngleAxis(angle, axis);
            else rotation = Quaternion.AngleAxis(angle, axis) * rotation;
        }
        public void LookAt(Transform target) { if (target != null) LookAt(target.position, Vector3.up); }
        public void LookAt(Transform target, Vector3 worldUp) { if (target != null) LookAt(target.position, worldUp); }
        public void LookAt(Vector3 worldPosition) => LookAt(worldPosition, Vector3.up);
        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            Vector3 d = worldPosition - position;
            if (d.sqrMagnitude > 1E-10f) rotation = Quaternion.LookRotation(d, worldUp);
        }
    }

    public class UnityException : Exception
    {
        public UnityException() { }
        public UnityException(string message) : base(message) { }
    }
}
