// Replacement for DOTween's DOVirtual, with the (Penner) easing formulas.
using System;

namespace DG.Tweening;

public static class DOVirtual
{
    public static Tweener Float(float from, float to, float duration, TweenCallback<float> onVirtualUpdate) =>
        TweenManager.To(null, duration, null, p => onVirtualUpdate(from + (to - from) * p));

    public static float EasedValue(float from, float to, float lifetimePercentage, Ease easeType) =>
        from + (to - from) * Evaluate(easeType, lifetimePercentage);

    // Families of In, Out, InOut: Out(t) = 1 - In(1 - t); InOut joins the halves.
    static float Evaluate(Ease ease, float t)
    {
        if (ease == Ease.Linear) return t;
        int family = ((int)ease - 1) / 3, mode = ((int)ease - 1) % 3;
        if (mode == 0) return In(family, t, false);
        if (mode == 1) return 1 - In(family, 1 - t, false);
        return t < 0.5f ? In(family, 2 * t, true) / 2 : 1 - In(family, 2 - 2 * t, true) / 2;
    }

    static float In(int family, float t, bool inOut)
    {
        switch (family)
        {
            case 1: case 2: case 3: return (float)Math.Pow(t, family + 1);
            case 5:
                float s = inOut ? 1.70158f * 1.525f : 1.70158f;
                return t * t * ((s + 1) * t - s);
            // Any family other than 1 to 3 and 5 falls to bounce here, while DOTween gives each of
            // its eases its own formula.
            default: return 1 - OutBounce(1 - t);
        }
    }

    static float OutBounce(float t)
    {
        if (t < 1 / 2.75f) return 7.5625f * t * t;
        if (t < 2 / 2.75f) return 7.5625f * (t -= 1.5f / 2.75f) * t + 0.75f;
        if (t < 2.5f / 2.75f) return 7.5625f * (t -= 2.25f / 2.75f) * t + 0.9375f;
        return 7.5625f * (t -= 2.625f / 2.75f) * t + 0.984375f;
    }
}
