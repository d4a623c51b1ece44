// Stand-in for UnityEngine.MonoBehaviour: coroutines and Invoke (messages are sent by Engine).
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool m_Awoken;
        internal bool m_Started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            var c = new Coroutine(this, routine);
            Engine.s_Coroutines.Add(c);
            c.Step();
            return c;
        }

        public void StopAllCoroutines() => Engine.StopCoroutines(this);

        /// <summary>
        /// A name with no matching method is dropped silently when due; Unity logs an error that
        /// the method couldn't be called.
        /// </summary>
        public void Invoke(string methodName, float time) => Engine.s_Invokes.Add((this, methodName, Time.time + time));
        public void CancelInvoke() => Engine.s_Invokes.RemoveAll(i => i.owner == this);
    }
}
