// Stand-in for Unity's GameObject, Component and Transform (the Unity engine can't be had here).
// Positions are screen pixels; a child's position does not follow its parent.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Each GameObject joins SceneHost's list when it is constructed, and SceneHost handles its
    /// activation and its new components and sends their messages; lookups read the object's own
    /// component list or walk SceneHost.Below, which puts a parent's components ahead of its
    /// children's.
    /// </summary>
    public class GameObject : Object
    {
        internal readonly List<Component> Components = new List<Component>();

        public string tag = "Untagged";

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform {gameObject = this};
            Components.Add(transform);
            SceneHost.Register(this);
        }

        public Transform transform { get; }

        public bool activeSelf { get; internal set; } = true;

        public bool activeInHierarchy => activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            SceneHost.SetActive(this, value);
        }

        public T AddComponent<T>() where T : Component
        {
            return SceneHost.AddComponent<T>(this);
        }

        public T GetComponent<T>()
        {
            return Components.OfType<T>().FirstOrDefault();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentsInChildren<T>().FirstOrDefault();
        }

        /// <summary>
        /// This object and its descendants, active ones only, as Unity's default does.
        /// </summary>
        public T[] GetComponentsInChildren<T>()
        {
            return SceneHost.Below(this).Where(o => o.activeInHierarchy).SelectMany(o => o.Components.OfType<T>()).ToArray();
        }

        public T[] GetComponents<T>()
        {
            return Components.OfType<T>().ToArray();
        }

        /// <summary>
        /// Any string is matched here, so a tag that is not defined gives null; Unity throws for
        /// such a tag.
        /// </summary>
        public static GameObject FindWithTag(string tag)
        {
            return SceneHost.FindWithTag(tag);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public string tag => gameObject.tag;

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return gameObject.GetComponentInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return gameObject.GetComponentsInChildren<T>();
        }

        /// <summary>
        /// Called on the copy that Instantiate makes, to part it from the original's own state.
        /// </summary>
        internal virtual void Cloned()
        {
        }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> Children = new List<Transform>();

        public Vector3 position { get; set; }

        public Transform parent { get; private set; }

        public int childCount => Children.Count;

        public Transform GetChild(int index)
        {
            return Children[index];
        }

        public void SetParent(Transform newParent)
        {
            parent?.Children.Remove(this);
            parent = newParent;
            newParent?.Children.Add(this);
        }

        public void Translate(Vector3 translation)
        {
            position += translation;
        }
    }
}
