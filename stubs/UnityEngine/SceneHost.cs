// Stand-in for the part of Unity's player that hosts a scene (the Unity engine can't be had here):
// it loads a scene that a build method makes, sends the messages, runs the frames and coroutines,
// destroys objects at the end of the frame and delivers clicks as Unity's event system does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.UI;

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// Every GameObject and component that is made joins the lists here. Activation, enabling and
    /// destroying all pass through Refresh or DestroyPending, which keep each behaviour's Awoken,
    /// Live and Started flags in step with the messages sent. A frame advances time, sends Start to
    /// newly live behaviours and then Update, resumes the coroutines that wait for the next frame
    /// and destroys pending objects. It then resumes the end-of-frame waits and destroys again.
    /// </summary>
    public static class SceneHost
    {
        /// <summary>
        /// Frames are fixed steps of 1/60 s.
        /// </summary>
        public const double FrameTime = 1.0 / 60;

        internal static int ScreenWidth = 1920;
        internal static int ScreenHeight = 1080;

        private static readonly List<GameObject> _objects = new List<GameObject>();
        private static readonly List<Component> _components = new List<Component>();
        private static readonly List<Object> _toDestroy = new List<Object>();
        private static readonly List<Coroutine> _coroutines = new List<Coroutine>();
        private static readonly Dictionary<(Type, string), MethodInfo> _methods = new Dictionary<(Type, string), MethodInfo>();
        private static bool _loading;

        public static IEnumerable<GameObject> Roots => _objects.Where(o => o.transform.parent is null).ToList();

        /// <summary>
        /// Reads the player's -screen-width and -screen-height arguments.
        /// </summary>
        public static void Configure(string[] args)
        {
            for (var i = 0; i + 1 < args.Length; i++)
            {
                if (args[i] == "-screen-width")
                {
                    ScreenWidth = int.Parse(args[i + 1]);
                }
                else if (args[i] == "-screen-height")
                {
                    ScreenHeight = int.Parse(args[i + 1]);
                }
            }
        }

        /// <summary>
        /// Unloads the scene there is, builds the new one, sends Awake and OnEnable to all of it
        /// in the order its components were made, then runs the first frame.
        /// </summary>
        public static void Load(Action build)
        {
            Unload();
            Time.Restart();
            _loading = true;
            try
            {
                build();
            }
            finally
            {
                _loading = false;
            }
            foreach (var behaviour in _components.OfType<Behaviour>().ToList())
            {
                Refresh(behaviour);
            }
            Frame();
        }

        /// <summary>
        /// Sends OnDestroy to every behaviour that was awakened, then destroys the whole scene.
        /// </summary>
        public static void Unload()
        {
            // Only OnDestroy is sent on unload here, where Unity sends OnDisable to the enabled
            // behaviours first; coroutines are dropped and do not run again.
            foreach (var behaviour in _components.OfType<Behaviour>().Where(b => b.Awoken).ToList())
            {
                Send(behaviour, "OnDestroy");
            }
            foreach (var obj in _objects.Concat<Object>(_components))
            {
                obj.Destroyed = true;
            }
            _objects.Clear();
            _components.Clear();
            _toDestroy.Clear();
            _coroutines.Clear();
        }

        public static void Frame()
        {
            Time.Advance();
            var behaviours = _components.OfType<Behaviour>().ToList();
            foreach (var behaviour in behaviours.Where(b => b.Live && !b.Started))
            {
                behaviour.Started = true;
                Send(behaviour, "Start");
            }
            foreach (var behaviour in behaviours.Where(b => b.Live && b.Started))
            {
                Send(behaviour, "Update");
            }
            Resume(false);
            DestroyPending();
            Resume(true);
            DestroyPending();
        }

        public static void Wait(double seconds)
        {
            for (var frames = (int) Math.Round(seconds / FrameTime); frames > 0; frames--)
            {
                Frame();
            }
        }

        /// <summary>
        /// A click reaches only an active, interactable button whose graphic is a raycast target.
        /// </summary>
        public static bool Click(string name)
        {
            // The first matching button with that name, in creation order, is clicked whatever
            // lies over it; Unity's event system hits the topmost raycast target under the
            // pointer, so another graphic can block a button there.
            var button = _components.OfType<Button>().FirstOrDefault(b => b.name == name && b.isActiveAndEnabled && b.interactable
                && b.GetComponent<Image>() is Image image && image.isActiveAndEnabled && image.raycastTarget);
            if (button is null)
            {
                Debug.Log("click " + name + ": nothing was hit");
                return false;
            }
            try
            {
                button.onClick.Invoke();
            }
            catch (Exception e)
            {
                Report(e, button, "onClick");
            }
            return true;
        }

        internal static void Register(GameObject gameObject)
        {
            _objects.Add(gameObject);
        }

        internal static IEnumerable<GameObject> Below(GameObject gameObject)
        {
            yield return gameObject;
            foreach (var child in gameObject.transform.Children.ToList())
            {
                foreach (var below in Below(child.gameObject))
                {
                    yield return below;
                }
            }
        }

        internal static GameObject FindWithTag(string tag)
        {
            return _objects.FirstOrDefault(o => o.tag == tag && o.activeInHierarchy);
        }

        internal static T FindObjectOfType<T>() where T : Object
        {
            return _components.OfType<T>().FirstOrDefault(c => (c as Component).gameObject.activeInHierarchy);
        }

        internal static T AddComponent<T>(GameObject gameObject) where T : Component
        {
            var component = Activator.CreateInstance<T>();
            component.gameObject = gameObject;
            gameObject.Components.Add(component);
            _components.Add(component);
            if (component is Behaviour behaviour)
            {
                Refresh(behaviour);
            }
            return component;
        }

        internal static void SetActive(GameObject gameObject, bool value)
        {
            if (gameObject.activeSelf == value)
            {
                return;
            }
            gameObject.activeSelf = value;
            RefreshBelow(gameObject);
        }

        private static void RefreshBelow(GameObject gameObject)
        {
            foreach (var behaviour in Below(gameObject).SelectMany(o => o.Components).OfType<Behaviour>().ToList())
            {
                Refresh(behaviour);
            }
        }

        /// <summary>
        /// Brings a behaviour's messages in line with its state: Awake on its first activation,
        /// then OnEnable; OnDisable, and the end of its coroutines when its object goes inactive.
        /// </summary>
        internal static void Refresh(Behaviour behaviour)
        {
            if (_loading || behaviour.Destroyed || behaviour.gameObject is null)
            {
                return;
            }
            var active = behaviour.gameObject.activeInHierarchy;
            if (active && !behaviour.Awoken)
            {
                behaviour.Awoken = true;
                Send(behaviour, "Awake");
                active = behaviour.gameObject.activeInHierarchy;
            }
            var live = active && behaviour.enabled && !behaviour.Destroyed;
            if (live == behaviour.Live)
            {
                return;
            }
            behaviour.Live = live;
            if (live)
            {
                Send(behaviour, "OnEnable");
                return;
            }
            Send(behaviour, "OnDisable");
            if (!active)
            {
                StopCoroutines(behaviour);
            }
        }

        /// <summary>
        /// Here a coroutine starts even when its object is inactive, while Unity refuses to start
        /// it and logs an error.
        /// </summary>
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var coroutine = new Coroutine {Owner = owner, Routine = routine};
            _coroutines.Add(coroutine);
            Step(coroutine);
            return coroutine;
        }

        private static void StopCoroutines(Behaviour owner)
        {
            foreach (var coroutine in _coroutines.Where(c => c.Owner == (object) owner))
            {
                coroutine.Done = true;
            }
        }

        private static void Step(Coroutine coroutine)
        {
            bool more;
            try
            {
                more = coroutine.Routine.MoveNext();
            }
            catch (Exception e)
            {
                Report(e, coroutine.Owner, "coroutine");
                more = false;
            }
            if (!more)
            {
                coroutine.Done = true;
                return;
            }
            // Any yielded value other than WaitForSeconds or WaitForEndOfFrame waits just one
            // frame here, a yielded Coroutine or IEnumerator too; Unity waits until that nested
            // routine finishes.
            var yielded = coroutine.Routine.Current;
            coroutine.EndOfFrame = yielded is WaitForEndOfFrame;
            coroutine.ResumeFrame = coroutine.EndOfFrame ? Time.frameCount : Time.frameCount + 1;
            coroutine.ResumeAt = yielded is WaitForSeconds wait ? Time.Clock + wait.Seconds : 0;
        }

        private static void Resume(bool endOfFrame)
        {
            foreach (var coroutine in _coroutines.ToList())
            {
                if (!coroutine.Done && coroutine.EndOfFrame == endOfFrame && Time.frameCount >= coroutine.ResumeFrame
                    && Time.Clock >= coroutine.ResumeAt - 1e-6)
                {
                    Step(coroutine);
                }
            }
            _coroutines.RemoveAll(c => c.Done);
        }

        internal static void Destroy(Object obj)
        {
            if (!(obj is null) && !obj.Destroyed && !_toDestroy.Contains(obj))
            {
                _toDestroy.Add(obj);
            }
        }

        private static void DestroyPending()
        {
            while (_toDestroy.Count > 0)
            {
                var pending = _toDestroy.ToList();
                _toDestroy.Clear();
                foreach (var obj in pending.Where(o => !o.Destroyed))
                {
                    var gameObject = obj as GameObject;
                    var objects = gameObject is null ? new List<GameObject>() : Below(gameObject).ToList();
                    var components = gameObject is null ? new List<Component> {(Component) obj} : objects.SelectMany(o => o.Components).ToList();
                    foreach (var behaviour in components.OfType<Behaviour>().Where(b => b.Live))
                    {
                        behaviour.Live = false;
                        Send(behaviour, "OnDisable");
                        StopCoroutines(behaviour);
                    }
                    foreach (var behaviour in components.OfType<Behaviour>().Where(b => b.Awoken))
                    {
                        Send(behaviour, "OnDestroy");
                    }
                    foreach (var component in components)
                    {
                        component.Destroyed = true;
                        component.gameObject.Components.Remove(component);
                        _components.Remove(component);
                    }
                    foreach (var destroyed in objects)
                    {
                        destroyed.Destroyed = true;
                        _objects.Remove(destroyed);
                    }
                    gameObject?.transform.SetParent(null);
                }
            }
        }

        internal static GameObject Instantiate(GameObject original, Transform parent)
        {
            var copies = new Dictionary<Object, Object>();
            var copy = CopyTree(original, copies);
            foreach (var component in copies.Values.OfType<Component>())
            {
                for (var type = component.GetType(); type != typeof(Component); type = type.BaseType)
                {
                    foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (field.GetValue(component) is Object value && copies.TryGetValue(value, out var inner))
                        {
                            field.SetValue(component, inner);
                        }
                    }
                }
            }
            copy.transform.SetParent(parent);
            RefreshBelow(copy);
            return copy;
        }

        private static GameObject CopyTree(GameObject original, Dictionary<Object, Object> copies)
        {
            var copy = new GameObject(original.name) {tag = original.tag, activeSelf = original.activeSelf};
            copy.transform.position = original.transform.position;
            copies[original] = copy;
            copies[original.transform] = copy.transform;
            foreach (var component in original.Components.Where(c => !(c is Transform)))
            {
                // Every field is copied shallowly here, private unserialized ones too, so a list
                // or array is shared with the original; Unity copies only serialized fields and
                // gives the copy its own lists and arrays.
                var clone = (Component) component.Copy();
                clone.gameObject = copy;
                clone.Cloned();
                copy.Components.Add(clone);
                _components.Add(clone);
                copies[component] = clone;
            }
            foreach (var child in original.transform.Children)
            {
                CopyTree(child.gameObject, copies).transform.SetParent(copy.transform);
            }
            return copy;
        }

        /// <summary>
        /// Calls a message method by name, private ones too, as Unity does.
        /// </summary>
        internal static void Send(Component target, string method)
        {
            var key = (target.GetType(), method);
            if (!_methods.TryGetValue(key, out var found))
            {
                for (var type = target.GetType(); found == null && type != typeof(Component); type = type.BaseType)
                {
                    found = type.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                }
                _methods[key] = found;
            }
            try
            {
                // A message declared as IEnumerator, such as a Start coroutine, only has its
                // enumerator made and dropped here, so its body never runs; Unity runs such a
                // Start as a coroutine.
                found?.Invoke(target, null);
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException, target, method);
            }
        }

        /// <summary>
        /// An animation event: the method is called on every script of the object.
        /// </summary>
        internal static void SendMessage(GameObject gameObject, string method)
        {
            foreach (var behaviour in gameObject.Components.OfType<MonoBehaviour>().ToList())
            {
                Send(behaviour, method);
            }
        }

        /// <summary>
        /// Like Unity, the host logs an exception that a script throws and goes on.
        /// </summary>
        private static void Report(Exception e, Object source, string where)
        {
            Debug.LogError(e.GetType().Name + " in " + source?.name + " " + where + ": " + e.Message);
        }
    }
}
