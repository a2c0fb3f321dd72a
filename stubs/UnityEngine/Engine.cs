// Stand-in for the Unity engine's player loop: frames with their time and keys, messages found by
// name, objects going live, coroutines, Instantiate's copy of serialized state, Destroy at the
// frame's end and scenes by build index. Not Unity: written from ../shared/engine.md. Frame and
// RegisterScene are the two calls that host/ and the tests make in the engine's place.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum KeyCode
    {
        None,
        A,
        D,
        S,
        W,
        UpArrow,
        DownArrow,
        RightArrow,
        LeftArrow
    }

    public static class Time
    {
        internal static double _time;

        public static float time => (float)_time;

        public static float deltaTime { get; internal set; }
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> Pressed = new HashSet<KeyCode>();

        public static bool GetKeyDown(KeyCode key)
        {
            return Pressed.Contains(key);
        }
    }

    public class WaitForSeconds
    {
        internal readonly float Seconds;

        public WaitForSeconds(float seconds)
        {
            Seconds = seconds;
        }
    }

    /// <summary>
    /// A running coroutine: a stack of nested routines and what the top one waits for.
    /// </summary>
    public sealed class Coroutine
    {
        internal readonly Stack<IEnumerator> Routines = new Stack<IEnumerator>();
        internal MonoBehaviour Owner;
        internal object Waiting;
        internal double ResumeAt;
        internal bool Done;
    }

    public static class Engine
    {
        private const double Tolerance = 1e-5;

        internal static readonly List<GameObject> Live = new List<GameObject>();
        internal static readonly List<GameObject> Pending = new List<GameObject>();
        internal static bool Loading;

        private static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        private static readonly List<Object> ToDestroy = new List<Object>();
        private static readonly Dictionary<int, Action> Scenes = new Dictionary<int, Action>();
        private static readonly Dictionary<(Type, string), MethodInfo> Messages = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>
        /// The scene at this build index is what build makes; the GameObjects it makes go live
        /// when it returns.
        /// </summary>
        public static void RegisterScene(int buildIndex, Action build)
        {
            Scenes[buildIndex] = build;
        }

        /// <summary>
        /// One frame: time moves on, the keys are down for this frame only, then pending Starts,
        /// Updates, coroutines, and the objects destroyed in it go.
        /// </summary>
        public static void Frame(float deltaTime, params KeyCode[] keys)
        {
            Time.deltaTime = deltaTime;
            Time._time += deltaTime;
            Input.Pressed.UnionWith(keys);

            foreach (var behaviour in Behaviours())
            {
                if (!behaviour._started && Runs(behaviour))
                {
                    behaviour._started = true;
                    Send(behaviour, "Start");
                }
            }

            foreach (var behaviour in Behaviours())
            {
                if (behaviour._started && Runs(behaviour))
                {
                    Send(behaviour, "Update");
                }
            }

            foreach (var coroutine in Coroutines.ToList())
            {
                if (!coroutine.Done && Ready(coroutine))
                {
                    Step(coroutine);
                }
            }

            Input.Pressed.Clear();
            while (ToDestroy.Count > 0)
            {
                var obj = ToDestroy[0];
                ToDestroy.RemoveAt(0);
                DestroyNow(obj);
            }
        }

        internal static void LoadScene(int buildIndex)
        {
            foreach (var root in Live.Where(go => go._transform._parent == null).ToList())
            {
                DestroyNow(root);
            }

            ToDestroy.Clear();
            Loading = true;
            try
            {
                Scenes[buildIndex]();
            }
            finally
            {
                Loading = false;
            }

            var loaded = Pending.ToList();
            Pending.Clear();
            GoLive(loaded);
        }

        private static List<Behaviour> Behaviours()
        {
            return Live.SelectMany(go => go._components.OfType<Behaviour>()).ToList();
        }

        private static bool Runs(Behaviour behaviour)
        {
            return behaviour._awoken && !behaviour._destroyed && behaviour.enabled && behaviour._gameObject.activeInHierarchy;
        }

        internal static void Send(object target, string message)
        {
            var key = (target.GetType(), message);
            if (!Messages.TryGetValue(key, out var method))
            {
                for (var type = target.GetType(); type != null && method == null; type = type.BaseType)
                {
                    method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                }

                Messages[key] = method;
            }

            try
            {
                method?.Invoke(target, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        private static void GoLive(List<GameObject> gameObjects)
        {
            foreach (var go in gameObjects)
            {
                go._live = true;
                Live.Add(go);
            }

            foreach (var behaviour in gameObjects.Where(go => go.activeInHierarchy).SelectMany(go => go._components.OfType<Behaviour>()).ToList())
            {
                Activate(behaviour);
            }
        }

        internal static void Activate(Behaviour behaviour)
        {
            if (!behaviour._awoken)
            {
                behaviour._awoken = true;
                Send(behaviour, "Awake");
            }

            if (behaviour.enabled)
            {
                Send(behaviour, "OnEnable");
            }
        }

        internal static void Deactivate(Behaviour behaviour)
        {
            if (behaviour._awoken && behaviour.enabled)
            {
                Send(behaviour, "OnDisable");
            }

            foreach (var coroutine in Coroutines.Where(c => ReferenceEquals(c.Owner, behaviour)).ToList())
            {
                StopCoroutine(coroutine);
            }
        }

        private static IEnumerable<GameObject> Hierarchy(GameObject root)
        {
            return new[] { root }.Concat(root._transform._children.ToList().SelectMany(child => Hierarchy(child._gameObject)));
        }

        internal static List<GameObject> ActiveHierarchy(GameObject root)
        {
            return Hierarchy(root).Where(go => go.activeInHierarchy).ToList();
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var coroutine = new Coroutine { Owner = owner };
            coroutine.Routines.Push(routine);
            Coroutines.Add(coroutine);
            Step(coroutine);
            return coroutine;
        }

        internal static void StopCoroutine(Coroutine coroutine)
        {
            if (coroutine == null)
            {
                return;
            }

            coroutine.Done = true;
            Coroutines.Remove(coroutine);
        }

        private static bool Ready(Coroutine coroutine)
        {
            switch (coroutine.Waiting)
            {
                case WaitForSeconds _:
                    return Time._time + Tolerance >= coroutine.ResumeAt;
                case Coroutine inner:
                    return inner.Done;
                default:
                    return true;
            }
        }

        /// <summary>
        /// Runs the routine to its next yield; a yielded IEnumerator runs nested at once. An
        /// exception is logged and ends the coroutine.
        /// </summary>
        private static void Step(Coroutine coroutine)
        {
            try
            {
                while (coroutine.Routines.Count > 0 && !coroutine.Done)
                {
                    var routine = coroutine.Routines.Peek();
                    if (!routine.MoveNext())
                    {
                        coroutine.Routines.Pop();
                        continue;
                    }

                    if (routine.Current is IEnumerator nested)
                    {
                        coroutine.Routines.Push(nested);
                        continue;
                    }

                    coroutine.Waiting = routine.Current;
                    if (routine.Current is WaitForSeconds wait)
                    {
                        coroutine.ResumeAt = Time._time + wait.Seconds;
                    }

                    return;
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }

            StopCoroutine(coroutine);
        }

        /// <summary>
        /// Clones the original's whole GameObject; references inside the clone point at their
        /// clones, serialized plain classes, arrays and lists are copied.
        /// </summary>
        internal static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            var source = original as GameObject ?? ((Component)(Object)original)._gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var clones = new List<GameObject>();
            CloneHierarchy(source, parent, map, clones).name = source.name + "(Clone)";
            foreach (var pair in map.Where(pair => pair.Key is Component).ToList())
            {
                CopyFields(pair.Key, pair.Value, pair.Key.GetType(), map);
            }

            if (!Loading)
            {
                GoLive(clones);
            }

            return (T)map[original];
        }

        private static GameObject CloneHierarchy(GameObject source, Transform parent, Dictionary<object, object> map, List<GameObject> clones)
        {
            var clone = new GameObject(source.name) { tag = source.tag, _activeSelf = source._activeSelf };
            map[source] = clone;
            map[source._transform] = clone._transform;
            foreach (var component in source._components.Skip(1))
            {
                var copy = (Component)Activator.CreateInstance(component.GetType(), true);
                copy._gameObject = clone;
                clone._components.Add(copy);
                map[component] = copy;
            }

            clone._transform.SetParent(parent, false);
            clones.Add(clone);
            foreach (var child in source._transform._children.ToList())
            {
                CloneHierarchy(child._gameObject, clone._transform, map, clones);
            }

            return clone;
        }

        private static void CopyFields(object from, object to, Type type, Dictionary<object, object> map)
        {
            for (; type != typeof(Component) && type != typeof(object); type = type.BaseType)
            {
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if ((field.IsPublic || field.IsDefined(typeof(SerializeField))) && !field.IsNotSerialized && !typeof(Delegate).IsAssignableFrom(field.FieldType))
                    {
                        field.SetValue(to, CloneValue(field.GetValue(from), map));
                    }
                }
            }
        }

        private static object CloneValue(object value, Dictionary<object, object> map)
        {
            switch (value)
            {
                case Object obj:
                    return map.TryGetValue(obj, out var clone) ? clone : obj;
                case Array array:
                    var arrayCopy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (var i = 0; i < array.Length; i++)
                    {
                        arrayCopy.SetValue(CloneValue(array.GetValue(i), map), i);
                    }

                    return arrayCopy;
                case IList list:
                    var listCopy = (IList)Activator.CreateInstance(list.GetType());
                    foreach (var item in list)
                    {
                        listCopy.Add(CloneValue(item, map));
                    }

                    return listCopy;
                case string _:
                    return value;
            }

            var type = value?.GetType();
            if (type == null || !type.IsClass || !type.Attributes.HasFlag(TypeAttributes.Serializable))
            {
                return value;
            }

            var copy = Activator.CreateInstance(type, true);
            CopyFields(value, copy, type, map);
            return copy;
        }

        internal static void Destroy(Object obj)
        {
            if ((object)obj != null && !ToDestroy.Any(pending => ReferenceEquals(pending, obj)))
            {
                ToDestroy.Add(obj);
            }
        }

        /// <summary>
        /// OnDisable and OnDestroy on the object's components (and its children's), then it equals
        /// null and leaves its parent.
        /// </summary>
        private static void DestroyNow(Object obj)
        {
            if (obj._destroyed)
            {
                return;
            }

            var gameObjects = obj is GameObject root ? Hierarchy(root).ToList() : new List<GameObject>();
            var components = obj is Component single ? new List<Component> { single } : gameObjects.SelectMany(go => go._components).ToList();
            var behaviours = components.OfType<Behaviour>().Where(behaviour => behaviour._awoken).ToList();
            foreach (var behaviour in behaviours)
            {
                if (behaviour._gameObject.activeInHierarchy)
                {
                    Deactivate(behaviour);
                }
            }

            foreach (var behaviour in behaviours)
            {
                Send(behaviour, "OnDestroy");
            }

            foreach (var component in components)
            {
                component._destroyed = true;
                if (obj is Component)
                {
                    component._gameObject._components.Remove(component);
                }
            }

            foreach (var go in gameObjects)
            {
                go._destroyed = true;
                Live.Remove(go);
            }

            (obj as GameObject)?._transform.SetParent(null, false);
        }
    }
}
