// Stand-in for the Unity engine: Object, the base of every engine object, and ScriptableObject.
// Only the members that the scripts in src/ call are here; the engine itself is not rebuilt.
using System;

namespace UnityEngine
{
    public class Object
    {
        private string mName;

        internal bool destroyed;

        public virtual string name
        {
            get { return mName; }
            set { mName = value; }
        }

        /// <summary>
        /// As in the engine, a destroyed object compares equal to null and is false as a bool.
        /// </summary>
        public static implicit operator bool(Object exists)
        {
            return !isNull(exists);
        }

        public static bool operator ==(Object lhs, Object rhs)
        {
            bool lhsNull = isNull(lhs);
            bool rhsNull = isNull(rhs);
            if (lhsNull || rhsNull)
                return lhsNull && rhsNull;
            return ReferenceEquals(lhs, rhs);
        }

        public static bool operator !=(Object lhs, Object rhs)
        {
            return !(lhs == rhs);
        }

        public override bool Equals(object other)
        {
            return other is Object && this == (Object)other;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        private static bool isNull(Object o)
        {
            return ReferenceEquals(o, null) || o.destroyed;
        }

        /// <summary>
        /// A shallow copy; Material and GameObject copy their own contents.
        /// </summary>
        internal virtual Object clone()
        {
            return (Object)MemberwiseClone();
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            var copy = (T)original.clone();
            copy.name = original.name + "(Clone)";
            var go = copy as GameObject;
            if (go != null)
                go.wakeHierarchy();
            return copy;
        }

        /// <summary>
        /// The copy is placed under parent keeping the original's local position, then woken.
        /// </summary>
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            var copy = (T)original.clone();
            copy.name = original.name + "(Clone)";
            var go = copy as GameObject;
            if (go != null)
            {
                go.transform.setParent(parent, false);
                go.wakeHierarchy();
            }
            return copy;
        }

        public static void DestroyImmediate(Object obj)
        {
            if (obj == null)
                return;
            obj.onDestroy();
            obj.destroyed = true;
        }

        internal virtual void onDestroy()
        {
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new()
        {
            return new T();
        }
    }
}
