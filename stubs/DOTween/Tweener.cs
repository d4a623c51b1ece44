// Replacement for DOTween's Tweener.
namespace DG.Tweening;

public class Tweener : Tween
{
}
