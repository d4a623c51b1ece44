// Stand-in for UnityEngine.RectTransform: every GameObject's transform; anchored at the parent's center.
namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
        internal RectTransform() { }

        public Vector2 sizeDelta { get; set; }

        public Vector2 anchoredPosition
        {
            get => new Vector2(m_LocalPosition.x, m_LocalPosition.y);
            set => m_LocalPosition = new Vector3(value.x, value.y, m_LocalPosition.z);
        }
    }
}
