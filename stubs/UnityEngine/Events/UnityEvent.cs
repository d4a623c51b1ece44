// Stand-in for UnityEngine.Events.UnityEvent and UnityEvent<T0>: runtime listeners (not copied by Instantiate, as in Unity).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    [Serializable]
    public class UnityEvent
    {
        [NonSerialized] readonly List<UnityAction> m_Calls = new List<UnityAction>();

        public void AddListener(UnityAction call) => m_Calls.Add(call);
        public void RemoveAllListeners() => m_Calls.Clear();

        /// <summary>
        /// Only runtime listeners are called; Unity also calls persistent, serialized ones.
        /// </summary>
        public void Invoke()
        {
            foreach (var call in m_Calls.ToArray()) call();
        }
    }

    [Serializable]
    public class UnityEvent<T0>
    {
        [NonSerialized] readonly List<UnityAction<T0>> m_Calls = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) => m_Calls.Add(call);
        public void RemoveAllListeners() => m_Calls.Clear();

        public void Invoke(T0 arg0)
        {
            foreach (var call in m_Calls.ToArray()) call(arg0);
        }
    }
}
