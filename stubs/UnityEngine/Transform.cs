// Stand-in for the Unity engine, not Unity's code: Transform and RectTransform, holding local
// values and the hierarchy. Positions are kept local only: the game reads and moves local ones.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal List<Transform> children = new List<Transform>();
        private Transform parentTransform;

        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Quaternion localRotation = Quaternion.identity;

        public Transform parent { get { return parentTransform; } }

        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        /// <summary>
        /// A direct child by name, active or not.
        /// </summary>
        public Transform Find(string name)
        {
            return children.FirstOrDefault(c => c.name == name);
        }

        /// <summary>
        /// Local values are kept either way; the game only parents with worldPositionStays false.
        /// </summary>
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (parentTransform != null)
            {
                parentTransform.children.Remove(this);
            }
            parentTransform = parent;
            if (parent != null)
            {
                parent.children.Add(this);
            }
        }

        internal override Component CloneTo(GameObject owner)
        {
            var copy = (Transform)base.CloneTo(owner);
            copy.children = new List<Transform>();
            copy.parentTransform = null;
            return copy;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;

        public Rect rect { get { return new Rect(0f, 0f, sizeDelta.x, sizeDelta.y); } }

        public Vector2 anchoredPosition
        {
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }
    }
}
