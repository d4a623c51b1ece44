// Replacement for MonsterLove's StateMachine: <State>_Enter/_Update/_Exit by name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace MonsterLove.StateMachine;

public class StateMachine<T> where T : struct, IConvertible
{
    private readonly MonoBehaviour m_Component;
    private readonly Dictionary<string, MethodInfo> m_Methods = new Dictionary<string, MethodInfo>();
    private bool m_HasState;
    private bool m_Entered;     // Update runs only once Enter (or its coroutine) has finished
    private int m_Version;      // bumped by each ChangeState; older transitions stop

    public T State { get; private set; }

    public StateMachine(MonoBehaviour component)
    {
        m_Component = component;
        // The most derived declaration of a name wins.
        for (Type t = component.GetType(); t != null; t = t.BaseType)
        {
            foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if (m.GetParameters().Length == 0) m_Methods.TryAdd(m.Name, m);
        }
    }

    public void ChangeState(T newState)
    {
        int version = ++m_Version;
        m_Entered = false;
        // The old state's Exit (a coroutine runs to its end) before the new Enter.
        if (m_HasState && Invoke("Exit") is IEnumerator exit) m_Component.StartCoroutine(Transition(version, exit, newState));
        else Enter(version, newState);
    }

    private IEnumerator Transition(int version, IEnumerator exit, T newState)
    {
        yield return Guard(version, exit, false);
        if (version == m_Version) Enter(version, newState);
    }

    private void Enter(int version, T newState)
    {
        State = newState;
        m_HasState = true;
        if (Invoke("Enter") is IEnumerator enter) m_Component.StartCoroutine(Guard(version, enter, true));
        else if (version == m_Version) m_Entered = true;
    }

    // Runs a state's coroutine until a later ChangeState supersedes it.
    private IEnumerator Guard(int version, IEnumerator routine, bool isEnter)
    {
        while (version == m_Version && routine.MoveNext()) yield return routine.Current;
        if (isEnter && version == m_Version) m_Entered = true;
    }

    private object Invoke(string step) =>
        m_Methods.TryGetValue(State + "_" + step, out var m) ? m.Invoke(m_Component, BindingFlags.DoNotWrapExceptions, null, null, null) : null;

    // Update from the runner.
    internal void Update()
    {
        if (m_Entered && m_Component != null && m_Component.enabled) Invoke("Update");
    }
}
