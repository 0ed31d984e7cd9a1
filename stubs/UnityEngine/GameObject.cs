// Stand-in for Unity's GameObject, Component, Behaviour, MonoBehaviour and Coroutine: components,
// activation with OnEnable/OnDisable, and coroutines run by the stand-in host (Engine.cs).
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        private bool _active = true;

        internal readonly List<Component> Components = new List<Component>();
        internal bool Persistent;

        /// <summary>
        /// Sets activeSelf without calling anything, while the host builds a clone.
        /// </summary>
        internal bool ActiveFlag
        {
            set => _active = value;
        }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            var transformType = Array.Find(components, typeof(Transform).IsAssignableFrom) ?? typeof(Transform);
            AddComponent(transformType);
            foreach (var type in components)
            {
                if (type != transformType) AddComponent(type);
            }
        }

        public Transform transform { get; private set; }
        public bool activeSelf => _active;
        public bool activeInHierarchy => _active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            if (component is Transform newTransform)
            {
                // A RectTransform takes the place of the plain Transform, as in Unity.
                if (transform != null)
                {
                    newTransform.TakeHierarchyOf(transform);
                    Components.Remove(transform);
                }
                transform = newTransform;
                Components.Insert(0, newTransform);
                return component;
            }
            Components.Add(component);
            Engine.InitSerialized(component);
            Engine.OnComponentAdded(component);
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (var component in Components)
            {
                if (component is T found) return found;
            }
            return default;
        }

        public void SetActive(bool value)
        {
            if (_active == value) return;
            var wasActive = activeInHierarchy;
            _active = value;
            if (wasActive != activeInHierarchy) Engine.OnActivationChanged(this, activeInHierarchy);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        private bool _enabled = true;

        public bool enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value) return;
                var was = isActiveAndEnabled;
                _enabled = value;
                if (was != isActiveAndEnabled) Engine.OnEnabledChanged(this, isActiveAndEnabled);
            }
        }

        public bool isActiveAndEnabled => _enabled && gameObject != null && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
    }

    public sealed class Coroutine
    {
        internal readonly Stack<IEnumerator> Routines = new Stack<IEnumerator>();
        internal MonoBehaviour Owner;
        internal Coroutine WaitFor;
        internal int ResumeFrame;
        internal bool Done;
    }
}
