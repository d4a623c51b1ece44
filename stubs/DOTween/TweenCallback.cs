// Replacement for DOTween's callback delegate.
namespace DG.Tweening;

public delegate void TweenCallback<in T>(T value);
