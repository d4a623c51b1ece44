// Replacement for DOTween's shortcut extensions.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening;

public static class ShortcutExtensions
{
    public static Tweener DOScale(this Transform target, float endValue, float duration)
    {
        Vector3 from = default;
        return TweenManager.To(target, duration, () => from = target.localScale, p => target.localScale = from + (Vector3.one * endValue - from) * p);
    }

    // A dying shake: vibrato swings, the backward ones scaled by elasticity.
    public static Tweener DOPunchPosition(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
    {
        Vector3 from = default;
        return TweenManager.To(target, duration, () => from = target.localPosition, p =>
        {
            float s = (float)Math.Sin(p * vibrato * Math.PI);
            target.localPosition = from + punch * ((s < 0 ? s * elasticity : s) * (1 - p));
        });
    }

    // Types endValue over the old text, one character at a time.
    public static Tweener DOText(this Text target, string endValue, float duration)
    {
        string from = "";
        return TweenManager.To(target, duration, () => from = target.text, p =>
        {
            int n = Math.Clamp((int)Math.Round(endValue.Length * p), 0, endValue.Length);
            target.text = endValue.Substring(0, n) + (from.Length > n ? from.Substring(n) : "");
        });
    }

    public static Tweener DOFillAmount(this Image target, float endValue, float duration)
    {
        float from = 0;
        return TweenManager.To(target, duration, () => from = target.fillAmount, p => target.fillAmount = from + (endValue - from) * p);
    }

    /// <summary>
    /// The tweens are only flagged and stop where they are. DOTween's DOKill also takes a complete
    /// flag that can first jump them to their end values, which this stub lacks.
    /// </summary>
    public static int DOKill(this Component target) => TweenManager.ForTarget(target, t => t.Kill());

    public static int DORestart(this Component target, bool includeDelay = true) => TweenManager.ForTarget(target, t => t.Restart(includeDelay));
}
