// Stand-in for the Unity engine: Transform and RectTransform. World position adds the parents'
// positions; the parents' rotation and scale are ignored. The engine itself is not rebuilt.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        private readonly List<Transform> mChildren = new List<Transform>();
        private Transform mParent;

        public Transform()
        {
            localScale = Vector3.one;
        }

        public Vector3 localPosition { get; set; }

        public Vector3 localScale { get; set; }

        public Quaternion localRotation { get; set; }

        public Vector3 position
        {
            get { return mParent == null ? localPosition : mParent.position + localPosition; }
            set { localPosition = mParent == null ? value : value - mParent.position; }
        }

        public Vector3 eulerAngles
        {
            get { return localRotation.eulerAngles; }
            set { localRotation = new Quaternion { eulerAngles = value }; }
        }

        /// <summary>
        /// Setting it turns the transform to face the direction, with no roll.
        /// </summary>
        public Vector3 forward
        {
            get { return localRotation * Vector3.forward; }
            set
            {
                var direction = value.normalized;
                float pitch = Mathf.Asin(-direction.y) * Mathf.Rad2Deg;
                float yaw = Mathf.Atan2(direction.x, direction.z) * Mathf.Rad2Deg;
                eulerAngles = new Vector3(pitch, yaw, 0);
            }
        }

        /// <summary>
        /// Setting the parent keeps the world position, as the engine does.
        /// </summary>
        public Transform parent
        {
            get { return mParent; }
            set { setParent(value, true); }
        }

        internal void setParent(Transform parent, bool worldPositionStays)
        {
            var world = position;
            if (mParent != null)
                mParent.mChildren.Remove(this);
            mParent = parent;
            if (mParent != null)
                mParent.mChildren.Add(this);
            if (worldPositionStays)
                position = world;
        }

        public int childCount
        {
            get { return mChildren.Count; }
        }

        /// <summary>
        /// A child by name, or a path of names separated by '/'.
        /// </summary>
        public Transform Find(string name)
        {
            var current = this;
            foreach (var part in name.Split('/'))
            {
                current = current.mChildren.Find(child => child.name == part);
                if (current == null)
                    return null;
            }
            return current;
        }

        public IEnumerator GetEnumerator()
        {
            return mChildren.ToArray().GetEnumerator();
        }
    }

    /// <summary>
    /// The anchored position is the local position's x and y, as it is when the anchors meet at
    /// the parent's pivot.
    /// </summary>
    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition
        {
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        public Vector2 anchorMin { get; set; }

        public Vector2 anchorMax { get; set; }

        public Vector2 pivot { get; set; }
    }
}
