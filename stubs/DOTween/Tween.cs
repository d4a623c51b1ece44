// Replacement for DOTween's Tween: a value animated on the engine's clock.
using System;

namespace DG.Tweening;

public abstract class Tween
{
    internal object target;
    internal float duration, delay, waited, elapsed;
    internal int loops = 1;
    internal LoopType loopType;
    internal Ease ease = Ease.OutQuad;
    internal bool autoKill = true, started, backwards, playing = true, killed;
    internal Action init;            // reads the start value when the tween starts
    internal Action<float> apply;    // sets the value for an eased fraction

    bool AtEnd => loops >= 0 && elapsed >= duration * loops;

    public void Pause() => playing = false;
    public void Play() => playing = backwards ? elapsed > 0 : !AtEnd;

    public void PlayForward() { backwards = false; Play(); }
    public void PlayBackwards() { backwards = true; Play(); }

    public void Restart(bool includeDelay = true)
    {
        if (killed) return;
        (elapsed, waited, backwards, playing) = (0, includeDelay ? 0 : delay, false, true);
        Apply();
    }

    /// <summary>
    /// Only a flag is set and TweenManager drops the tween on its next update. DOTween's Kill also
    /// accepts a complete argument, which is missing here.
    /// </summary>
    public void Kill() => killed = true;

    void Start()
    {
        if (started) return;
        started = true;
        init?.Invoke();
    }

    internal void Step(float dt)
    {
        if (!playing) return;
        if (!backwards && waited < delay)
        {
            waited += dt;
            if (waited < delay) return;
            dt = waited - delay;
            waited = delay;
        }
        Start();
        elapsed = Math.Max(0, elapsed + (backwards ? -dt : dt));
        bool done = backwards ? elapsed <= 0 : AtEnd;
        if (done && !backwards) elapsed = duration * loops;
        Apply();
        if (!done) return;
        playing = false;
        if (!backwards && autoKill) killed = true;
    }

    void Apply()
    {
        if (!started) return;
        float p = duration > 0 ? elapsed / duration : (backwards ? 0 : Math.Max(loops, 1));
        bool end = loops >= 0 && p >= loops;
        int loop = end ? loops - 1 : (int)p;
        float f = end ? 1 : p - loop;
        if (loopType == LoopType.Yoyo && loop % 2 == 1) f = 1 - f;
        apply(DOVirtual.EasedValue(0, 1, f, ease));
    }
}
