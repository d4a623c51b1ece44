// Stand-in for UnityEngine.UI.Selectable: the base of Button and Toggle.
namespace UnityEngine.UI
{
    public class Selectable : MonoBehaviour
    {
        [SerializeField] private bool m_Interactable = true;

        public bool interactable
        {
            get => m_Interactable;
            set => m_Interactable = value;
        }
    }
}
