// Stand-in for UnityEngine.RectTransform: every GameObject's transform, with a size.
namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
        internal RectTransform() { }

        public Vector2 sizeDelta { get; set; }
    }
}
