// Stand-in for Unity's Component: the part of a GameObject that scripts and engine parts derive from.
namespace UnityEngine
{
    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public Component GetComponent(System.Type type)
        {
            return gameObject.GetComponent(type);
        }

        public T[] GetComponents<T>()
        {
            return gameObject.GetComponents<T>();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return gameObject.GetComponentInChildren<T>(includeInactive);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return gameObject.GetComponentsInChildren<T>(includeInactive);
        }

        internal override void DestroyNow()
        {
            // Destroying a Transform is silently ignored here; Unity also leaves it in place but
            // logs an error.
            if (this is Transform)
            {
                return;
            }
            if (this is Behaviour behaviour && gameObject.activeInHierarchy)
            {
                behaviour.Deactivate();
            }
            Dispose();
            gameObject.components.Remove(this);
        }

        /// <summary>Ends the component's life: OnDestroy for an awoken behaviour, then it counts as null.</summary>
        internal virtual void Dispose()
        {
            destroyed = true;
        }
    }
}
