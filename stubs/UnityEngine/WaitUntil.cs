// Stand-in for UnityEngine.WaitUntil: waits until the predicate is true (checked once per frame).
using System;
using System.Collections;

namespace UnityEngine
{
    public sealed class WaitUntil : IEnumerator
    {
        readonly Func<bool> m_Predicate;
        public WaitUntil(Func<bool> predicate) { m_Predicate = predicate; }
        public object Current => null;
        public bool MoveNext() => !m_Predicate();
        public void Reset() { }
    }
}
