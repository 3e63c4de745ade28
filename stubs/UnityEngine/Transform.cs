// Stands in for UnityEngine.Transform and RectTransform: a hierarchy, world position = parent's + local.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        [System.NonSerialized] internal Transform parentT;
        [System.NonSerialized] internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        internal void CopyFrom(Transform o)
        {
            parentT = o.parentT;
            localPosition = o.localPosition;
            localRotation = o.localRotation;
            localScale = o.localScale;
        }

        public Transform parent => parentT;
        public Transform root => parentT is null ? this : parentT.root;
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

        public Vector3 position
        {
            // Only the parent's position is added here; Unity also applies the parent's rotation
            // and scale to localPosition.
            get => parentT is null ? localPosition : parentT.position + localPosition;
            set => localPosition = parentT is null ? value : value - parentT.position;
        }
        public Quaternion rotation
        {
            get => parentT is null ? localRotation : parentT.rotation * localRotation;
            set => localRotation = parentT is null ? value : Quaternion.Inverse(parentT.rotation) * value;
        }
        public Vector3 forward => rotation * Vector3.forward;

        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            bool was = go.activeInHierarchy;
            Vector3 pos = position;
            Quaternion rot = rotation;
            (parentT is null ? Engine.roots : parentT.children).Remove(this);
            parentT = p;
            (p is null ? Engine.roots : p.children).Add(this);
            if (worldPositionStays) { position = pos; rotation = rot; }
            if (was != go.activeInHierarchy) Engine.Activate(go, !was);
        }

        public void Translate(Vector3 v) => localPosition += rotation * v;
        public void LookAt(Transform t) => LookAt(t.position);
        public void LookAt(Vector3 p)
        {
            if (p != position) rotation = Quaternion.LookRotation(p - position);
        }
    }

    public sealed class RectTransform : Transform
    {
        public Vector2 sizeDelta;
    }
}
