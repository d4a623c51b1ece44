// Stand-in for UnityEngine.EventSystems.EventSystem: made on first use; the stand-in has no UI raycasts, so a
// pointer is never over a UI object.
namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        static EventSystem s_Current;

        public static EventSystem current
        {
            get
            {
                if (s_Current == null)
                {
                    var go = new GameObject("EventSystem");
                    DontDestroyOnLoad(go);
                    s_Current = go.AddComponent<EventSystem>();
                }
                return s_Current;
            }
        }

        public bool IsPointerOverGameObject() => false;
    }
}
