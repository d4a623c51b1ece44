// Stand-in for UnityEngine.UI.Graphic: the base of the drawn UI elements (nothing is drawn here).
namespace UnityEngine.UI
{
    public abstract class Graphic : MonoBehaviour
    {
        [SerializeField] private Color m_Color = Color.white;

        public virtual Color color
        {
            get => m_Color;
            set => m_Color = value;
        }
    }
}
