// Replacement for DOTween's tween manager: run by Engine.Tick, cleared on Engine.Reset.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening;

internal static class TweenManager
{
    static readonly List<Tween> s_Tweens = new List<Tween>();

    static TweenManager() => Engine.Resetting += () => { s_Tweens.ForEach(t => t.killed = true); s_Tweens.Clear(); };

    internal static Tweener To(object target, float duration, Action init, Action<float> apply)
    {
        var t = new Tweener { target = target, duration = duration, init = init, apply = apply };
        s_Tweens.Add(t);
        return t;
    }

    internal static int ForTarget(object target, Action<Tween> action)
    {
        var found = s_Tweens.FindAll(t => !t.killed && Equals(t.target, target));
        found.ForEach(action);
        return found.Count;
    }

    internal static void Update(float deltaTime)
    {
        foreach (var t in s_Tweens.ToArray())
        {
            // A destroyed target drops its tween (DOTween's safe mode).
            if (t.target is UnityEngine.Object o && o == null) t.killed = true;
            if (!t.killed) t.Step(deltaTime);
        }
        s_Tweens.RemoveAll(t => t.killed);
    }
}
