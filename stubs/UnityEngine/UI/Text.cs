// Stand-in for Unity's Text (Unity UI): keeps its text and style; preferred size is estimated from characters and font size.
namespace UnityEngine.UI
{
    public class Text : Graphic
    {
        public string m_Text = "";
        public int m_FontSize = 14;
        public float m_LineSpacing = 1f;
        public TextAnchor m_Alignment = TextAnchor.UpperLeft;

        public virtual string text { get => m_Text; set => m_Text = value ?? ""; }
        public int fontSize { get => m_FontSize; set => m_FontSize = value; }
        public float lineSpacing { get => m_LineSpacing; set => m_LineSpacing = value; }
        public TextAnchor alignment { get => m_Alignment; set => m_Alignment = value; }

        // Half an em for narrow characters, a full em for wide (CJK) ones; the longest line.
        public virtual float preferredWidth
        {
            get
            {
                float max = 0f;
                foreach (var line in m_Text.Split('\n'))
                {
                    float w = 0f;
                    foreach (var c in line) w += c < 0x2E80 ? 0.5f : 1f;
                    if (w > max) max = w;
                }
                return max * m_FontSize;
            }
        }

        public virtual float preferredHeight
        {
            get
            {
                if (m_Text.Length == 0) return 0f;
                int lines = m_Text.Split('\n').Length;
                return m_FontSize * (1f + (lines - 1) * System.Math.Abs(m_LineSpacing));
            }
        }
    }
}
