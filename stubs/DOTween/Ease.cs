// Replacement for DOTween's Ease (formulas in DOVirtual).
namespace DG.Tweening;

public enum Ease
{
    // The numbers keep DOTween's order, which DOVirtual's formulas count on (families of In, Out, InOut).
    Linear = 0,
    OutQuad = 5,
    InCubic = 7,
    InQuart = 10,
    InOutBack = 18,
    InOutBounce = 21
}
