// Stand-in for the Unity engine's object model (Object, GameObject, Component, Transform, Behaviour,
// MonoBehaviour, ScriptableObject): not Unity, only the members that src/, host/ and the tests call,
// behaving as ../shared/engine.md describes. The frames, messages and cloning live in Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class MissingReferenceException : Exception
    {
        public MissingReferenceException(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// A destroyed object equals null, as Unity's Object does.
    /// </summary>
    public class Object
    {
        internal bool _destroyed;

        public string name { get; set; }

        public static implicit operator bool(Object obj)
        {
            return (object)obj != null && !obj._destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            if (!a || !b)
            {
                return !a && !b;
            }

            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return other is Object obj && this == obj;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return Engine.Instantiate(original, parent);
        }

        public static void Destroy(Object obj)
        {
            Engine.Destroy(obj);
        }

        public static T FindObjectOfType<T>() where T : Component
        {
            return Engine.Live.SelectMany(go => go._components).OfType<T>()
                .FirstOrDefault(component => !component._destroyed && component._gameObject.activeInHierarchy);
        }

        internal void ThrowIfDestroyed()
        {
            if (_destroyed)
            {
                throw new MissingReferenceException($"The object of type '{GetType().Name}' has been destroyed but you are still trying to access it.");
            }
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> _components = new List<Component>();
        internal bool _activeSelf = true;
        internal bool _live;

        /// <summary>
        /// Made while a scene loads, it joins the scene; made elsewhere, it is an asset (a prefab).
        /// </summary>
        public GameObject(string name)
        {
            this.name = name;
            AddComponent<Transform>();
            if (Engine.Loading)
            {
                Engine.Pending.Add(this);
            }
        }

        /// <summary>
        /// Any string is accepted here, whereas Unity throws when the tag is not defined in the
        /// project.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        internal Transform _transform => (Transform)_components[0];

        public Transform transform
        {
            get
            {
                ThrowIfDestroyed();
                return _transform;
            }
        }

        public GameObject gameObject => this;

        public bool activeSelf => _activeSelf;

        public bool activeInHierarchy => _activeSelf && (_transform._parent?._gameObject.activeInHierarchy ?? true);

        public T AddComponent<T>() where T : Component, new()
        {
            // The component is added without sending Awake or OnEnable, even on a live, active
            // GameObject, where Unity runs both at once.
            var component = new T();
            component._gameObject = this;
            _components.Add(component);
            return component;
        }

        /// <summary>
        /// Deactivating runs OnDisable and stops the coroutines of every behaviour that goes
        /// inactive; activating runs Awake (once) and OnEnable on those that become active.
        /// </summary>
        public void SetActive(bool value)
        {
            if (_activeSelf == value)
            {
                return;
            }

            var wereActive = Engine.ActiveHierarchy(this);
            _activeSelf = value;
            if (!_live)
            {
                return;
            }

            foreach (var behaviour in (value ? Engine.ActiveHierarchy(this) : wereActive).SelectMany(go => go._components.OfType<Behaviour>()).ToList())
            {
                if (value)
                {
                    Engine.Activate(behaviour);
                }
                else
                {
                    Engine.Deactivate(behaviour);
                }
            }
        }
    }

    public class Component : Object
    {
        internal GameObject _gameObject;

        public GameObject gameObject
        {
            get
            {
                ThrowIfDestroyed();
                return _gameObject;
            }
        }

        public Transform transform => gameObject.transform;
    }

    /// <summary>
    /// Local position and rotation under a parent; world values combine the parent's (no scale).
    /// </summary>
    public class Transform : Component
    {
        [SerializeField] private Vector3 _localPosition;
        [SerializeField] private Quaternion _localRotation = Quaternion.identity;

        internal Transform _parent;
        internal readonly List<Transform> _children = new List<Transform>();

        public Transform parent => _parent;

        public int childCount => _children.Count;

        public Vector3 localPosition
        {
            get => _localPosition;
            set => _localPosition = value;
        }

        public Quaternion localRotation
        {
            get => _localRotation;
            set => _localRotation = value;
        }

        public Vector3 position
        {
            get => _parent == null ? _localPosition : _parent.position + _parent.rotation * _localPosition;
            set => _localPosition = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * (value - _parent.position);
        }

        public Quaternion rotation
        {
            get => _parent == null ? _localRotation : _parent.rotation * _localRotation;
            set => _localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value;
        }

        public Vector3 up => rotation * Vector3.up;

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            var worldPosition = position;
            var worldRotation = rotation;
            _parent?._children.Remove(this);
            _parent = parent;
            parent?._children.Add(this);
            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
            }
        }
    }

    /// <summary>
    /// Setting enabled on a live, active behaviour runs OnEnable or OnDisable.
    /// </summary>
    public class Behaviour : Component
    {
        [SerializeField] private bool _enabled = true;

        internal bool _awoken;
        internal bool _started;

        public bool enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value)
                {
                    return;
                }

                _enabled = value;
                if (_awoken && !_destroyed && _gameObject.activeInHierarchy)
                {
                    Engine.Send(this, value ? "OnEnable" : "OnDisable");
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Engine.StartCoroutine(this, routine);
        }

        public void StopCoroutine(Coroutine routine)
        {
            Engine.StopCoroutine(routine);
        }
    }

    /// <summary>
    /// An asset: it never goes live and survives LoadScene; CreateInstance runs its OnEnable.
    /// </summary>
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new()
        {
            var asset = new T { name = typeof(T).Name };
            // Only OnEnable is sent, whereas Unity also calls Awake on a new ScriptableObject,
            // before OnEnable.
            Engine.Send(asset, "OnEnable");
            return asset;
        }
    }
}
