// Stand-in for Unity's UnityEngine.Object (the Unity engine can't be had here): a destroyed object
// compares equal to null, Destroy takes effect at the end of the frame.
namespace UnityEngine
{
    public class Object
    {
        internal bool Destroyed;

        public virtual string name { get; set; }

        public static bool operator ==(Object a, Object b)
        {
            return IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object obj)
        {
            return !IsNull(obj);
        }

        public override bool Equals(object other)
        {
            return other is Object obj ? this == obj : other is null && IsNull(this);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        private static bool IsNull(Object obj)
        {
            return obj is null || obj.Destroyed;
        }

        internal Object Copy()
        {
            return (Object) MemberwiseClone();
        }

        public static void Destroy(Object obj)
        {
            SceneManagement.SceneHost.Destroy(obj);
        }

        /// <summary>
        /// Copies a GameObject with its children and components under the parent.
        /// </summary>
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T) (Object) SceneManagement.SceneHost.Instantiate(original as GameObject, parent);
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return SceneManagement.SceneHost.FindObjectOfType<T>();
        }
    }

    public class ScriptableObject : Object
    {
    }
}
