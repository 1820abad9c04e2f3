// Stand-in for Unity's GameObject: name, layer, activation, components and their messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        private bool active = true;

        public int layer;

        public Transform transform { get; private set; }

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform = new Transform();
            transform.gameObject = this;
            this.components.Add(transform);
            EngineLoop.roots.Add(this);
            foreach (Type type in components)
            {
                AddComponent(type);
            }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return active; }
        }

        public bool activeInHierarchy
        {
            get { return !destroyed && active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (active == value)
            {
                return;
            }
            bool wasActive = activeInHierarchy;
            active = value;
            if (wasActive != activeInHierarchy)
            {
                HierarchyActivationChanged(activeInHierarchy);
            }
        }

        /// <summary>Sends Awake/OnEnable or OnDisable to every behaviour of this tree whose state follows the change.</summary>
        internal void HierarchyActivationChanged(bool nowActive)
        {
            foreach (Component component in components.ToArray())
            {
                if (component is Behaviour behaviour)
                {
                    if (nowActive)
                    {
                        behaviour.Activate();
                    }
                    else
                    {
                        behaviour.Deactivate();
                    }
                }
            }
            foreach (Transform child in transform.children.ToArray())
            {
                if (child.gameObject.active)
                {
                    child.gameObject.HierarchyActivationChanged(nowActive);
                }
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            return AddComponent(type, null);
        }

        /// <summary>Adds the component filled from the scene data of its type and the data given, then wakes it.</summary>
        internal Component AddComponent(Type type, Newtonsoft.Json.Linq.JObject data)
        {
            Component component = AddComponentUnstarted(type);
            SceneData.Fill(component, data);
            if (component is Behaviour behaviour && activeInHierarchy)
            {
                behaviour.Activate();
            }
            return component;
        }

        internal Component AddComponentUnstarted(Type type)
        {
            // Gives the existing Transform; Unity instead logs an error and adds none.
            if (type == typeof(Transform))
            {
                return transform;
            }
            // Components named by RequireComponent are not added here, whereas Unity adds them.
            Component component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            components.Add(component);
            if (component is MonoBehaviour behaviour)
            {
                EngineLoop.behaviours.Add(behaviour);
            }
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (Component component in components)
            {
                if (component is T found && !component.destroyed)
                {
                    return found;
                }
            }
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            return components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);
        }

        public T[] GetComponents<T>()
        {
            return components.Where(c => !c.destroyed).OfType<T>().ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> found = new List<T>();
            CollectInChildren(found, includeInactive);
            return found.ToArray();
        }

        private void CollectInChildren<T>(List<T> found, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                return;
            }
            found.AddRange(GetComponents<T>());
            foreach (Transform child in transform.children)
            {
                child.gameObject.CollectInChildren(found, includeInactive);
            }
        }

        internal override void DestroyNow()
        {
            if (activeInHierarchy)
            {
                HierarchyActivationChanged(false);
            }
            DestroyTree();
            transform.SetParentInternal(null);
            EngineLoop.roots.Remove(this);
        }

        private void DestroyTree()
        {
            foreach (Transform child in transform.children.ToArray())
            {
                child.gameObject.DestroyTree();
            }
            foreach (Component component in components.ToArray())
            {
                component.Dispose();
            }
            destroyed = true;
        }
    }
}
