// Stand-in for UnityEngine.UI.ToggleGroup: at most one of its toggles is on.
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class ToggleGroup : MonoBehaviour
    {
        [SerializeField] internal bool m_AllowSwitchOff;
        private readonly List<Toggle> m_Toggles = new List<Toggle>();

        internal void RegisterToggle(Toggle toggle)
        {
            if (!m_Toggles.Contains(toggle))
            {
                m_Toggles.Add(toggle);
            }
        }

        internal void UnregisterToggle(Toggle toggle) => m_Toggles.Remove(toggle);

        internal bool AnyTogglesOn() => m_Toggles.Exists(t => t.isOn);

        /// <summary>
        /// Unity's ToggleGroup throws when the toggle is not in the group; this stub skips that
        /// check and only turns the others off.
        /// </summary>
        internal void NotifyToggleOn(Toggle toggle)
        {
            foreach (Toggle other in m_Toggles.ToArray())
            {
                if (other != toggle)
                {
                    other.isOn = false;
                }
            }
        }

        public void SetAllTogglesOff()
        {
            bool oldAllowSwitchOff = m_AllowSwitchOff;
            m_AllowSwitchOff = true;
            foreach (Toggle toggle in m_Toggles.ToArray())
            {
                toggle.isOn = false;
            }
            m_AllowSwitchOff = oldAllowSwitchOff;
        }
    }
}
