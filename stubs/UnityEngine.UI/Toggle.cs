// Stand-in for UnityEngine.UI.Toggle.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Toggle : Selectable
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool> { }

        public ToggleEvent onValueChanged = new ToggleEvent();

        [SerializeField] private bool m_IsOn;
        // Set by a prefab file (as "group") or in code.
        private ToggleGroup m_Group;

        public ToggleGroup group
        {
            get => m_Group;
            set
            {
                m_Group?.UnregisterToggle(this);
                m_Group = value;
                m_Group?.RegisterToggle(this);
                if (m_Group != null && m_IsOn)
                {
                    m_Group.NotifyToggleOn(this);
                }
            }
        }

        // A change raises onValueChanged. In a group, turning on turns the others off, and the last
        // one on stays on unless the group allows switching off.
        public bool isOn
        {
            get => m_IsOn;
            set
            {
                if (m_IsOn == value)
                {
                    return;
                }
                m_IsOn = value;
                if (m_Group != null && (m_IsOn || (!m_Group.AnyTogglesOn() && !m_Group.m_AllowSwitchOff)))
                {
                    m_IsOn = true;
                    m_Group.NotifyToggleOn(this);
                }
                onValueChanged.Invoke(m_IsOn);
            }
        }
    }
}
