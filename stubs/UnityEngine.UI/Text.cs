// Stand-in for UnityEngine.UI.Text: keeps the string; sizes are estimated from the length and font size.
using System;

namespace UnityEngine.UI
{
    public class Text : Graphic
    {
        [SerializeField] private string m_Text = "";
        [SerializeField] private int m_FontSize = 14;

        // Never null.
        public string text
        {
            get => m_Text ?? "";
            set => m_Text = value ?? "";
        }

        // About half the font size per character of the longest line.
        public float preferredWidth
        {
            get
            {
                int longest = 0;
                foreach (string line in text.Split('\n'))
                {
                    longest = Math.Max(longest, line.Length);
                }
                return longest * m_FontSize * 0.5f;
            }
        }

        // The RectTransform's rect, centred on the pivot.
        public Rect GetPixelAdjustedRect()
        {
            Vector2 size = ((RectTransform)transform).sizeDelta;
            return new Rect(-size.x * 0.5f, -size.y * 0.5f, size.x, size.y);
        }
    }
}
