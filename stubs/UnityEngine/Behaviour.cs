// Stand-in for Unity's Behaviour: a component that can be enabled, with the Awake/OnEnable/OnDisable life cycle.
namespace UnityEngine
{
    public class Behaviour : Component
    {
        private bool isEnabled = true;
        internal bool awoken;
        internal bool started;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value)
                {
                    return;
                }
                isEnabled = value;
                if (awoken && gameObject.activeInHierarchy)
                {
                    Messages.Send(this, value ? "OnEnable" : "OnDisable");
                }
            }
        }

        public bool isActiveAndEnabled
        {
            get { return isEnabled && !destroyed && gameObject.activeInHierarchy; }
        }

        /// <summary>The object became active in the hierarchy: Awake the first time, then OnEnable if enabled.</summary>
        internal void Activate()
        {
            if (destroyed)
            {
                return;
            }
            if (!awoken)
            {
                awoken = true;
                Messages.Send(this, "Awake");
            }
            if (isEnabled && !destroyed && gameObject.activeInHierarchy)
            {
                Messages.Send(this, "OnEnable");
            }
        }

        internal virtual void Deactivate()
        {
            if (awoken && isEnabled)
            {
                Messages.Send(this, "OnDisable");
            }
        }

        internal override void Dispose()
        {
            if (awoken)
            {
                Messages.Send(this, "OnDestroy");
            }
            base.Dispose();
        }
    }
}
