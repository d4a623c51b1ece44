// Stand-in for the services' answer timing (ads, billing, Facebook): runs their answers on the next tick.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GoogleMobileAds.Api;

internal class NextTick : MonoBehaviour
{
    static NextTick s_Runner;
    private readonly List<(int frame, Action action)> m_Queue = new List<(int, Action)>();

    // Engine.Reset destroys the hidden object and its queue.
    internal static void Run(Action action)
    {
        if (s_Runner == null)
        {
            var go = new GameObject("NextTick");
            DontDestroyOnLoad(go);
            s_Runner = go.AddComponent<NextTick>();
        }
        s_Runner.m_Queue.Add((Time.frameCount, action));
    }

    void Update()
    {
        var due = m_Queue.FindAll(q => q.frame < Time.frameCount);
        m_Queue.RemoveRange(0, due.Count);
        due.ForEach(q => q.action());
    }
}
