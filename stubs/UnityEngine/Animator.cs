// Stand-in for UnityEngine.Animator. No controllers here: a prefab file lists the states the controller plays in
// order from its entry (`states`, each `stateLength` seconds, the last one holds). It restarts from the entry
// when enabled, as Unity's does.
using System;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        public string[] states = new string[0];
        public float stateLength = 1f;
        float m_Start;

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            if (states.Length == 0) return new AnimatorStateInfo(null);
            int i = stateLength <= 0f ? states.Length - 1 : (int)((Time.time - m_Start) / stateLength);
            return new AnimatorStateInfo(states[Math.Min(i, states.Length - 1)]);
        }

        internal override void EnabledChanged(bool on)
        {
            if (on) m_Start = Time.time;
        }
    }
}
