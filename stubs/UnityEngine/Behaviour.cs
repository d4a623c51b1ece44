// Stand-in for UnityEngine.Behaviour: a component that can be enabled and disabled.
namespace UnityEngine
{
    public class Behaviour : Component
    {
        internal bool m_Enabled = true;
        internal bool m_OnEnabled;     // enabled and active: OnEnable ran, OnDisable not yet

        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (value) Engine.Wake(this);
                else Engine.Disable(this);
            }
        }

        public bool isActiveAndEnabled => m_OnEnabled && !m_Destroyed;

        // The engine's own behaviours hear their enable/disable here (scripts get OnEnable/OnDisable).
        internal virtual void EnabledChanged(bool on) { }
    }
}
