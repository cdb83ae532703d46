// Stand-in for UnityEngine's Transform and RectTransform: the hierarchy and local/world placement.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Transform : Component
    {
        [NonSerialized] internal Transform parentValue;
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();
        [SerializeField] private Vector3 localPositionValue;
        [SerializeField] private Quaternion localRotationValue = Quaternion.identity;
        [SerializeField] private Vector3 localScaleValue = Vector3.one;

        public Transform parent => parentValue;
        public Transform root => parentValue == null ? this : parentValue.root;
        public Vector3 localPosition { get => localPositionValue; set => localPositionValue = value; }
        public Vector3 localScale { get => localScaleValue; set => localScaleValue = value; }
        public Vector3 localEulerAngles { get => localRotationValue.eulerAngles; set => localRotationValue = Quaternion.Euler(value); }

        public Vector3 lossyScale => parentValue == null ? localScaleValue : Vector3.Scale(parentValue.lossyScale, localScaleValue);

        public Quaternion rotation
        {
            get => parentValue == null ? localRotationValue : parentValue.rotation * localRotationValue;
            set => localRotationValue = parentValue == null ? value : Quaternion.Inverse(parentValue.rotation) * value;
        }

        public Vector3 position
        {
            get => parentValue == null ? localPositionValue : parentValue.TransformPoint(localPositionValue);
            set => localPositionValue = parentValue == null ? value : parentValue.InverseTransformPoint(value);
        }

        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }

        public Vector3 TransformPoint(Vector3 point) => position + rotation * Vector3.Scale(lossyScale, point);

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 local = Quaternion.Inverse(rotation) * (point - position);
            Vector3 scale = lossyScale;
            return new Vector3(Divide(local.x, scale.x), Divide(local.y, scale.y), Divide(local.z, scale.z));
        }

        private static float Divide(float value, float by) => by == 0 ? 0 : value / by;

        public Transform GetChild(int index) => children[index];
        public void SetParent(Transform newParent) => SetParent(newParent, true);

        /// <summary>Keeping the world position recomputes the local values under the new parent.</summary>
        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            bool wasActive = gameObject.activeInHierarchy;
            SceneData oldScene = gameObject.scene.data;
            if (parentValue != null)
            {
                parentValue.children.Remove(this);
            }
            else
            {
                gameObject.sceneData?.roots.Remove(gameObject);
            }
            parentValue = newParent;
            if (newParent != null)
            {
                newParent.children.Add(this);
                gameObject.sceneData = null;
            }
            else
            {
                Engine.MoveToScene(gameObject, oldScene);
            }
            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
            }
            Engine.HierarchyChanged(gameObject, wasActive);
        }

        /// <summary>
        /// Only a transform with a parent is moved; a root object keeps its place here, while Unity
        /// also reorders root objects among the scene's roots.
        /// </summary>
        public void SetAsLastSibling()
        {
            List<Transform> siblings = parentValue != null ? parentValue.children : null;
            if (siblings != null)
            {
                siblings.Remove(this);
                siblings.Add(this);
            }
        }

        /// <summary>
        /// Only direct children whose name matches exactly are found here; Unity's Transform.Find
        /// also takes a path such as "Child/Grandchild" to reach deeper descendants.
        /// </summary>
        public Transform Find(string childName) => children.FirstOrDefault(c => c.name == childName);

        internal IEnumerable<Transform> SelfAndDescendants()
        {
            yield return this;
            foreach (Transform child in children.ToList())
            {
                foreach (Transform t in child.SelfAndDescendants())
                {
                    yield return t;
                }
            }
        }

        internal void CopyFrom(Transform other)
        {
            localPositionValue = other.localPositionValue;
            localRotationValue = other.localRotationValue;
            localScaleValue = other.localScaleValue;
            parentValue = other.parentValue;
            parentValue?.children.Insert(parentValue.children.IndexOf(other), this);
            parentValue?.children.Remove(other);
            children.AddRange(other.children);
            children.ForEach(c => c.parentValue = this);
        }
    }

    /// <summary>Anchors sit at the parent's centre, so the anchored position is the local position.</summary>
    public class RectTransform : Transform
    {
        [SerializeField] private Vector2 sizeDeltaValue = new Vector2(100, 100);

        public Vector2 anchoredPosition
        {
            get => localPosition;
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }

        public Vector3 anchoredPosition3D { get => localPosition; set => localPosition = value; }
        public Vector2 sizeDelta { get => sizeDeltaValue; set => sizeDeltaValue = value; }
    }
}
