// Stand-in for UnityEngine.Transform: a real hierarchy with local and world maths.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum Space { World, Self }

    public class Transform : Component, IEnumerable
    {
        Transform parentValue;
        internal readonly List<Transform> Children = new List<Transform>();
        Vector3 localPos = Vector3.zero;
        Quaternion localRot = Quaternion.identity;
        Vector3 localScl = Vector3.one;

        protected internal Transform() { }

        public bool hasChanged { get; set; }
        public Transform parent { get { return parentValue; } set { SetParent(value, true); } }
        public Transform root { get { var t = this; while (t.parentValue != null) t = t.parentValue; return t; } }
        public int childCount { get { return Children.Count; } }
        public Transform GetChild(int index) { return Children[index]; }
        public IEnumerator GetEnumerator() { return Children.ToList().GetEnumerator(); }

        public Vector3 localPosition { get { return localPos; } set { localPos = value; hasChanged = true; } }
        public Quaternion localRotation { get { return localRot; } set { localRot = value; hasChanged = true; } }
        public Vector3 localScale { get { return localScl; } set { localScl = value; hasChanged = true; } }
        public Vector3 localEulerAngles { get { return localRot.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }

        public Matrix4x4 localToWorldMatrix
        {
            get
            {
                var m = Matrix4x4.TRS(localPos, localRot, localScl);
                return parentValue == null ? m : parentValue.localToWorldMatrix * m;
            }
        }
        public Matrix4x4 worldToLocalMatrix { get { return localToWorldMatrix.inverse; } }

        public Vector3 position
        {
            get { return parentValue == null ? localPos : parentValue.TransformPoint(localPos); }
            set { localPosition = parentValue == null ? value : parentValue.InverseTransformPoint(value); }
        }
        public Quaternion rotation
        {
            get { return parentValue == null ? localRot : parentValue.rotation * localRot; }
            set { localRotation = parentValue == null ? value : Quaternion.Inverse(parentValue.rotation) * value; }
        }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 lossyScale
        {
            get { return parentValue == null ? localScl : Vector3.Scale(parentValue.lossyScale, localScl); }
        }
        public Vector3 right { get { return rotation * Vector3.right; } set { rotation = Quaternion.FromToRotation(Vector3.right, value); } }
        public Vector3 up { get { return rotation * Vector3.up; } set { rotation = Quaternion.FromToRotation(Vector3.up, value); } }
        public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }

        public void SetParent(Transform p) { SetParent(p, true); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == this || (p != null && p.IsChildOf(this))) return;
            Vector3 pos = position; Quaternion rot = rotation; Vector3 scale = lossyScale;
            bool wasActive = gameObject.activeInHierarchy;
            DetachFromParent();
            parentValue = p;
            if (p != null) p.Children.Add(this);
            else gameObject.SetScene(SceneManagement.SceneManager.GetActiveScene());
            if (worldPositionStays)
            {
                position = pos; rotation = rot;
                if (p != null) { var ps = p.lossyScale; localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z)); }
                else localScale = scale;
            }
            bool nowActive = gameObject.activeInHierarchy;
            if (wasActive != nowActive) gameObject.PropagateActive(nowActive);
        }
        static float Div(float a, float b) { return b == 0f ? a : a / b; }
        internal void DetachFromParent()
        {
            if (parentValue != null) parentValue.Children.Remove(this);
            parentValue = null;
        }
        internal void SetParentRaw(Transform p) { parentValue = p; p.Children.Add(this); }
        public void DetachChildren() { foreach (var c in Children.ToList()) c.SetParent(null, true); }

        public Transform Find(string n)
        {
            Transform current = this;
            foreach (var part in n.Split('/'))
            {
                current = current.Children.FirstOrDefault(c => c.name == part);
                if (current == null) return null;
            }
            return current;
        }
        public Transform FindChild(string n) { return Find(n); }
        public bool IsChildOf(Transform p)
        {
            for (var t = this; t != null; t = t.parentValue) if (t == p) return true;
            return false;
        }
        /// <summary>
        /// In this stub every root reports index 0 and is never reordered, unlike Unity, which
        /// keeps a sibling order among a scene's root objects.
        /// </summary>
        public int GetSiblingIndex() { return parentValue == null ? 0 : parentValue.Children.IndexOf(this); }
        public void SetSiblingIndex(int index)
        {
            if (parentValue == null) return;
            var list = parentValue.Children; list.Remove(this);
            list.Insert(Math.Max(0, Math.Min(index, list.Count)), this);
        }
        public void SetAsFirstSibling() { SetSiblingIndex(0); }
        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

        public Vector3 TransformPoint(Vector3 p) { return localToWorldMatrix.MultiplyPoint3x4(p); }
        public Vector3 TransformPoint(float x, float y, float z) { return TransformPoint(new Vector3(x, y, z)); }
        public Vector3 InverseTransformPoint(Vector3 p) { return worldToLocalMatrix.MultiplyPoint3x4(p); }
        public Vector3 TransformDirection(Vector3 d) { return rotation * d; }
        public Vector3 InverseTransformDirection(Vector3 d) { return Quaternion.Inverse(rotation) * d; }
        public Vector3 TransformVector(Vector3 v) { return localToWorldMatrix.MultiplyVector(v); }
        public Vector3 InverseTransformVector(Vector3 v) { return worldToLocalMatrix.MultiplyVector(v); }

        public void Translate(Vector3 translation) { Translate(translation, Space.Self); }
        public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z), Space.Self); }
        public void Translate(Vector3 translation, Space relativeTo)
        {
            position += relativeTo == Space.World ? translation : TransformDirection(translation);
        }
        public void Translate(Vector3 translation, Transform relativeTo)
        {
            position += relativeTo == null ? translation : relativeTo.TransformDirection(translation);
        }
        public void Rotate(Vector3 eulers) { Rotate(eulers, Space.Self); }
        public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z), Space.Self); }
        public void Rotate(float x, float y, float z, Space relativeTo) { Rotate(new Vector3(x, y, z), relativeTo); }
        public void Rotate(Vector3 eulers, Space relativeTo)
        {
            var q = Quaternion.Euler(eulers);
            if (relativeTo == Space.Self) localRotation = localRot * q;
            else rotation = q * rotation;
        }
        public void Rotate(Vector3 axis, float angle) { Rotate(axis, angle, Space.Self); }
        public void Rotate(Vector3 axis, float angle, Space relativeTo)
        {
            if (relativeTo == Space.Self) localRotation = localRot * Quaternion.AngleAxis(angle, axis);
            else rotation = Quaternion.AngleAxis(angle, axis) * rotation;
        }
        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            var q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }
        public void LookAt(Transform target) { LookAt(target.position, Vector3.up); }
        public void LookAt(Transform target, Vector3 worldUp) { LookAt(target.position, worldUp); }
        public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }
        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            var dir = worldPosition - position;
            if (dir != Vector3.zero) rotation = Quaternion.LookRotation(dir, worldUp);
        }
        public void SetPositionAndRotation(Vector3 p, Quaternion r) { position = p; rotation = r; }
    }
}
