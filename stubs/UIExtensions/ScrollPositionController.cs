// Stand-in for UnityEngine.UI.Extensions.ScrollPositionController: moves a scroll position to an item index over time.
namespace UnityEngine.UI.Extensions
{
    public class ScrollPositionController : MonoBehaviour
    {
        private float m_From;
        private float m_To;
        private float m_Duration;
        private float m_Elapsed;
        private bool m_Scrolling;
        private bool m_UnscaledTime;

        // The position in items (0 = the first item centred).
        public float CurrentPosition { get; private set; }

        public void ScrollTo(int index, float duration, bool unscaledTime)
        {
            m_From = CurrentPosition;
            m_To = index;
            m_Duration = duration;
            m_Elapsed = 0f;
            m_UnscaledTime = unscaledTime;
            m_Scrolling = true;
            if (duration <= 0f)
            {
                Step(0f);
            }
        }

        private void Update()
        {
            if (m_Scrolling)
            {
                Step(m_UnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime);
            }
        }

        // Cubic ease-out toward the target.
        private void Step(float deltaTime)
        {
            m_Elapsed += deltaTime;
            float t = m_Duration > 0f ? Mathf.Clamp01(m_Elapsed / m_Duration) : 1f;
            float eased = 1f - (1f - t) * (1f - t) * (1f - t);
            CurrentPosition = Mathf.LerpUnclamped(m_From, m_To, eased);
            m_Scrolling = t < 1f;
        }
    }
}
