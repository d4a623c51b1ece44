// Stand-in for UnityEngine.Coroutine: a running enumerator of a behaviour, with nested enumerators on a stack.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_Owner;
        internal bool m_Done;
        readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        object m_Wait;
        float m_Until;
        int m_Frame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_Owner = owner;
            m_Stack.Push(routine);
        }

        // Whether the yielded value lets it go on in this frame's coroutine pass.
        internal bool Ready()
        {
            if (Time.frameCount <= m_Frame) return false;
            if (m_Wait is WaitForSeconds) return Time.time >= m_Until;
            if (m_Wait is Coroutine c) return c.m_Done;
            return true;
        }

        // Runs to the next yield (or the end).
        internal void Step()
        {
            while (!m_Done)
            {
                if (m_Stack.Count == 0)
                {
                    m_Done = true;
                    return;
                }
                var e = m_Stack.Peek();
                if (!e.MoveNext())
                {
                    m_Stack.Pop();
                    continue;
                }
                m_Wait = e.Current;
                m_Frame = Time.frameCount;
                if (m_Wait is IEnumerator nested)
                {
                    m_Stack.Push(nested);
                    continue;
                }
                if (m_Wait is WaitForSeconds w) m_Until = Time.time + w.m_Seconds;
                return;
            }
        }
    }
}
