// Replacement for DOTween Pro's DOTweenAnimation: tweens its localPosition or localScale.
using UnityEngine;

namespace DG.Tweening;

public class DOTweenAnimation : MonoBehaviour
{
    /// <summary>
    /// Only LocalMove and Scale exist here, unlike DOTween Pro's DOTweenAnimation, which offers
    /// many more animation types.
    /// </summary>
    public enum AnimationType { LocalMove, Scale }

    public AnimationType animationType = AnimationType.LocalMove;
    public float duration = 1f;
    public float delay = 0f;
    public Ease easeType = Ease.OutQuad;
    public int loops = 1;
    public LoopType loopType = LoopType.Restart;
    public Vector3 endValueV3;
    public bool isRelative = false;
    public bool autoPlay = true;

    private Tween m_Tween;

    void Awake()
    {
        Transform t = transform;
        bool scale = animationType == AnimationType.Scale;
        Vector3 from = default, to = default;
        m_Tween = TweenManager.To(t, duration, () =>
        {
            from = scale ? t.localScale : t.localPosition;
            to = isRelative ? from + endValueV3 : endValueV3;
        }, p =>
        {
            Vector3 v = from + (to - from) * p;
            if (scale) t.localScale = v;
            else t.localPosition = v;
        }).SetEase(easeType).SetLoops(loops, loopType).SetDelay(delay);
        m_Tween.autoKill = false;
        if (!autoPlay) m_Tween.Pause();
    }

    public void DOPlayForward() => m_Tween.PlayForward();
    public void DOPlayBackwards() => m_Tween.PlayBackwards();

    // fromHere: the current value becomes the start value.
    public void DORestart(bool fromHere = false)
    {
        if (fromHere) m_Tween.started = false;
        m_Tween.Restart();
    }

    void OnDestroy() => m_Tween?.Kill();
}
