// Stand-in for UnityEngine.WaitForSecondsRealtime: waits in unscaled time.
namespace UnityEngine
{
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        public float waitTime { get; set; }
        float m_End = -1f;

        public WaitForSecondsRealtime(float time) { waitTime = time; }

        public override bool keepWaiting
        {
            get
            {
                if (m_End < 0f) m_End = Time.realtimeSinceStartup + waitTime;
                if (Time.realtimeSinceStartup < m_End) return true;
                m_End = -1f;
                return false;
            }
        }
    }
}
