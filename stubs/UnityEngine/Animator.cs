// Stand-in for UnityEngine.Animator. No controllers here: a prefab file lists the states the controller plays in
// order from its entry (`states`, each `stateLength` seconds, the last one holds); Play and SetTrigger jump to the
// state of that name (a bool set to true too). It restarts from the entry when enabled, as Unity's does.
using System;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        public string[] states = new string[0];
        public float stateLength = 1f;
        float m_Start;
        string m_Other;   // a state played that is not in the list

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            if (m_Other != null || states.Length == 0) return new AnimatorStateInfo(m_Other);
            int i = stateLength <= 0f ? states.Length - 1 : (int)((Time.time - m_Start) / stateLength);
            return new AnimatorStateInfo(states[Math.Min(i, states.Length - 1)]);
        }

        public void Play(string stateName)
        {
            int i = Array.IndexOf(states, stateName);
            m_Other = i < 0 ? stateName : null;
            m_Start = Time.time - Math.Max(i, 0) * stateLength;
        }

        public void SetTrigger(string name)
        {
            if (Array.IndexOf(states, name) >= 0) Play(name);
        }

        public void SetBool(string name, bool value)
        {
            if (value) SetTrigger(name);
        }

        internal override void EnabledChanged(bool on)
        {
            if (!on) return;
            m_Other = null;
            m_Start = Time.time;
        }
    }
}
