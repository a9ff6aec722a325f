// Stand-in for Unity's Transform and RectTransform: the hierarchy, with world position, rotation
// and scale composed through the parents.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space { World, Self }

    public class Transform : Component, IEnumerable
    {
        private Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        private Vector3 localPos = Vector3.zero;
        private Quaternion localRot = Quaternion.identity;
        private Vector3 localScl = Vector3.one;

        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value); }
        }

        internal Transform root
        {
            get
            {
                Transform t = this;
                while (t.parentTransform != null) t = t.parentTransform;
                return t;
            }
        }

        public Vector3 localPosition { get { return localPos; } set { localPos = value; } }

        public Quaternion localRotation { get { return localRot; } set { localRot = value; } }

        public Vector3 localScale { get { return localScl; } set { localScl = value; } }

        internal Vector3 lossyScale
        {
            get { return parentTransform == null ? localScl : Vector3.Scale(parentTransform.lossyScale, localScl); }
        }

        public Vector3 position
        {
            get
            {
                if (parentTransform == null) return localPos;
                return parentTransform.position + Quaternion.Multiply(parentTransform.rotation, Vector3.Scale(parentTransform.lossyScale, localPos));
            }
            set
            {
                if (parentTransform == null) { localPos = value; return; }
                Vector3 v = Quaternion.Multiply(Quaternion.Inverse(parentTransform.rotation), value - parentTransform.position);
                Vector3 s = parentTransform.lossyScale;
                localPos = new Vector3(Div(v.x, s.x), Div(v.y, s.y), Div(v.z, s.z));
            }
        }

        private static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

        public Quaternion rotation
        {
            get { return parentTransform == null ? localRot : Quaternion.Multiply(parentTransform.rotation, localRot); }
            set { localRot = parentTransform == null ? value : Quaternion.Multiply(Quaternion.Inverse(parentTransform.rotation), value); }
        }

        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }

        public Vector3 localEulerAngles { get { return localRot.eulerAngles; } set { localRot = Quaternion.Euler(value); } }

        public Vector3 forward { get { return Quaternion.Multiply(rotation, Vector3.forward); } }

        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index) { return children[index]; }

        public int GetSiblingIndex()
        {
            if (parentTransform != null) return parentTransform.children.IndexOf(this);
            int i = 0;
            foreach (GameObject go in Engine.Objects())
            {
                if (go.transform == this) return i;
                if (go.transform.parent == null) i++;
            }
            return 0;
        }

        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

        public void SetParent(Transform p)
        {
            if (p == parentTransform) return;
            Vector3 pos = position;
            Quaternion rot = rotation;
            Vector3 scl = lossyScale;
            if (parentTransform != null) parentTransform.children.Remove(this);
            parentTransform = p;
            if (p != null)
            {
                p.children.Add(this);
                if (p.gameObject.isAsset != gameObject.isAsset) Engine.SetAsset(gameObject, p.gameObject.isAsset);
            }
            position = pos;
            rotation = rot;
            Vector3 ps = p == null ? Vector3.one : p.lossyScale;
            localScl = new Vector3(Div(scl.x, ps.x), Div(scl.y, ps.y), Div(scl.z, ps.z));
        }

        internal void SetParentLocal(Transform p)
        {
            if (parentTransform != null) parentTransform.children.Remove(this);
            parentTransform = p;
            if (p != null) p.children.Add(this);
        }

        public void DetachChildren()
        {
            foreach (Transform c in children.ToArray()) c.SetParent(null);
        }

        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                Transform found = null;
                foreach (Transform c in t.children)
                    if (c.gameObject.name == part && !c.destroyed) { found = c; break; }
                if (found == null)
                {
                    // When a path part is missing and the engine is set to make placeholders, a
                    // blank child is created so that Find succeeds; Unity's Find returns null
                    // instead.
                    if (!Engine.makePlaceholders || gameObject.isAsset) return null;
                    GameObject go = new GameObject(part, t is RectTransform);
                    go.placeholder = true;
                    go.transform.SetParentLocal(t);
                    found = go.transform;
                }
                t = found;
            }
            return t;
        }

        public void Translate(Vector3 translation) { Translate(translation, Space.Self); }

        public void Translate(Vector3 translation, Space relativeTo)
        {
            position = position + (relativeTo == Space.Self ? Quaternion.Multiply(rotation, translation) : translation);
        }

        public void Rotate(Vector3 axis, float angle)
        {
            localRot = Quaternion.Multiply(localRot, Quaternion.AngleAxis(angle, axis));
        }

        public void LookAt(Transform target) { LookAt(target.position); }

        public void LookAt(Vector3 worldPosition)
        {
            Vector3 dir = worldPosition - position;
            if (dir.sqrMagnitude > 0f) rotation = Quaternion.LookRotation(dir, Vector3.up);
        }

        internal IEnumerable<GameObject> Hierarchy(bool includeInactive)
        {
            if (!includeInactive && !gameObject.activeInHierarchy && !gameObject.isAsset) yield break;
            if (!includeInactive && !gameObject.activeSelf) yield break;
            yield return gameObject;
            foreach (Transform c in children.ToArray())
                foreach (GameObject g in c.Hierarchy(includeInactive)) yield return g;
        }

        internal void BecomeRect()
        {
            RectTransform r = new RectTransform();
            r.gameObject = gameObject;
            r.parentTransform = parentTransform;
            if (parentTransform != null) parentTransform.children[parentTransform.children.IndexOf(this)] = r;
            foreach (Transform c in children) { c.parentTransform = r; r.children.Add(c); }
            r.localPos = localPos;
            r.localRot = localRot;
            r.localScl = localScl;
            gameObject.components[0] = r;
        }
    }

    public class RectTransform : Transform
    {
        /// <summary>
        /// This is a plain field that moves nothing; in Unity, setting anchoredPosition shifts the
        /// RectTransform relative to its anchors.
        /// </summary>
        public Vector2 anchoredPosition;
    }
}
