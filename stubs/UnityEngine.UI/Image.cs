// Stand-in for UnityEngine.UI.Image.
namespace UnityEngine.UI
{
    public class Image : Graphic
    {
        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private float m_FillAmount = 1f;

        public Sprite sprite
        {
            get => m_Sprite;
            set => m_Sprite = value;
        }

        // Kept within 0..1.
        public float fillAmount
        {
            get => m_FillAmount;
            set => m_FillAmount = Mathf.Clamp01(value);
        }
    }
}
