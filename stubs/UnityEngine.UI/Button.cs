// Stand-in for UnityEngine.UI.Button.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        [SerializeField] private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        /// <summary>
        /// No input reaches this stub, so onClick runs only when invoked directly.
        /// </summary>
        public ButtonClickedEvent onClick => m_OnClick;
    }
}
