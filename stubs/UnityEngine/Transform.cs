// Stand-in for UnityEngine's Transform and RectTransform: a parent/child tree with positions only
// (world position = parent's world position + localPosition; rotation and scale are stored, never applied).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space { World, Self }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentTransform;
        internal List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;
        public Quaternion rotation { get; set; } = Quaternion.identity;

        internal override void ResetAsCopy(GameObject owner)
        {
            base.ResetAsCopy(owner);
            children = new List<Transform>();
            parentTransform = null;
        }

        public Transform parent { get { return parentTransform; } }

        public Vector3 position
        {
            get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
            set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
        }

        public void SetParent(Transform parent, bool worldPositionStays = true)
        {
            Vector3 world = position;
            if (parentTransform != null) parentTransform.children.Remove(this);
            parentTransform = parent;
            if (parent != null) parent.children.Add(this);
            if (worldPositionStays) position = world;
            if (!gameObject.activeInHierarchy) Engine.StopDeadCoroutines();
        }

        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index) { return children[index]; }

        public IEnumerator GetEnumerator()
        {
            // Index based, so scripts may re-parent children while iterating.
            for (int i = 0; i < children.Count; i++) yield return children[i];
        }

        /// <summary>
        /// Both overloads move along world axes here, whereas Unity's default, Space.Self, moves
        /// along the object's own rotated axes.
        /// </summary>
        public void Translate(Vector3 translation) { position = position + translation; }

        public void Translate(Vector3 translation, Space relativeTo) { position = position + translation; }

        public void Rotate(Vector3 eulers) { rotation = Quaternion.Euler(rotation.eulerAngles + eulers); }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchorMin { get; set; }
        public Vector2 anchorMax { get; set; }
        public Vector2 anchoredPosition { get; set; }
        public Vector2 sizeDelta { get; set; }
    }
}
