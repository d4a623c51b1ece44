// Replacement for MonsterLove's StateMachineRunner.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MonsterLove.StateMachine;

public class StateMachineRunner : MonoBehaviour
{
    private readonly List<Action<string>> m_Machines = new List<Action<string>>();

    public StateMachine<T> Initialize<T>(MonoBehaviour component) where T : struct, IConvertible
    {
        var fsm = new StateMachine<T>(component);
        m_Machines.Add(fsm.Call);
        return fsm;
    }

    public StateMachine<T> Initialize<T>(MonoBehaviour component, T startState) where T : struct, IConvertible
    {
        var fsm = Initialize<T>(component);
        fsm.ChangeState(startState);
        return fsm;
    }

    void Update()
    {
        foreach (var m in m_Machines.ToArray()) m("Update");
    }

    void LateUpdate()
    {
        foreach (var m in m_Machines.ToArray()) m("LateUpdate");
    }
}
