// Replacement for MonsterLove's StateMachineRunner.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MonsterLove.StateMachine;

public class StateMachineRunner : MonoBehaviour
{
    private readonly List<Action> m_Machines = new List<Action>();

    public StateMachine<T> Initialize<T>(MonoBehaviour component) where T : struct, IConvertible
    {
        var fsm = new StateMachine<T>(component);
        m_Machines.Add(fsm.Update);
        return fsm;
    }

    /// <summary>
    /// Only Update is driven here, while MonsterLove's runner also drives LateUpdate and
    /// FixedUpdate.
    /// </summary>
    void Update()
    {
        foreach (var m in m_Machines.ToArray()) m();
    }
}
