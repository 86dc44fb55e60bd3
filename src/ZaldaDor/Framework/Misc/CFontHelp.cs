/*
 * Measures text by summing each character's advance from a Font and wrapping at a label's line
 * width, then scales the result to the label's local size. Print only stores texts in a static
 * list. Flush sorts that list by depth, asks the font to put each text's glyphs in its texture at
 * the stored size and style, and empties the list. The list is shared static state, so texts
 * gather across calls until Flush runs.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ZaldaDor.Framework.Misc
{
    /// <summary>
    /// Measures text as a font draws it (lines of lineWidth pixels, wrapped), and keeps the texts
    /// printed over the 3D scene until they are flushed at the end of the paint pass.
    /// </summary>
    public static class CFontHelp
    {
        struct PrintItem
        {
            public string m_Text;
            public Rect m_Rect;
            public Color m_Color;
            public int m_Size;
            public FontStyle m_Style;
            public enumFontAlignment m_Align;
            public float m_Depth;
        }

        /// <summary>
        /// Filled by Print and emptied by Flush; the two share this list for the whole app.
        /// </summary>
        static List<PrintItem> s_Items = new List<PrintItem>();
        static Font s_Font = new Font();

        public static Vector2 GetDrawPixelSize(string text, int fontSize, bool bMultiLine)
        {
            return Measure(s_Font, text, fontSize, 0, bMultiLine);
        }

        public static float GetDrawPixelWidth(UILabel label)
        {
            return MeasureLabel(label).x;
        }

        public static float GetDrawPixelHeight(UILabel label)
        {
            return MeasureLabel(label).y;
        }

        // Kept until Flush; the nearest text (smallest depth) is drawn last.
        public static void Print(string text, Rect rect, Color color, int fontSize, FontStyle style, enumFontAlignment align, float depth)
        {
            s_Items.Add(new PrintItem { m_Text = text, m_Rect = rect, m_Color = color, m_Size = fontSize, m_Style = style, m_Align = align, m_Depth = depth });
        }

        public static void Flush()
        {
            // Sorted by descending depth, so depths 5, 1 and 3 come out as 5, 3 and 1.
            s_Items.Sort((a, b) => b.m_Depth.CompareTo(a.m_Depth));
            foreach (PrintItem item in s_Items)
            {
                s_Font.RequestCharactersInTexture(item.m_Text, item.m_Size, item.m_Style);
            }
            s_Items.Clear();
        }

        static Vector2 MeasureLabel(UILabel label)
        {
            if (null == label || null == label.font)
            {
                return Vector2.zero;
            }
            int size = label.font.dynamicFontSize;
            Vector2 pixels = Measure(label.font.dynamicFont, label.text, size, label.lineWidth, true);
            // The font's pixels are scaled to the label's height. For example, font size 20 and
            // localScale.y 30 give 1.5. A scale that is not positive falls back to 1.
            float scale = label.transform.localScale.y / size;
            return pixels * (0f < scale ? scale : 1f);
        }

        static Vector2 Measure(Font font, string text, int size, int lineWidth, bool bMultiLine)
        {
            float width = 0f;
            float lineX = 0f;
            int lines = 1;
            foreach (char ch in text ?? "")
            {
                CharacterInfo info;
                font.GetCharacterInfo(ch, out info, size);
                // A line wraps when this character would pass lineWidth. For example, with width
                // 100, x at 90 and advance 15, a new line starts and the character puts x at 15. A
                // lineWidth of 0 never wraps.
                bool bWrap = bMultiLine && 0 < lineWidth && lineX + info.advance > lineWidth;
                if ((bMultiLine && '\n' == ch) || bWrap)
                {
                    ++lines;
                    lineX = 0f;
                }
                // A newline only starts a line; it adds no width.
                if ('\n' != ch)
                {
                    lineX += info.advance;
                }
                width = Mathf.Max(width, lineX);
            }
            // Height is the line count times the font size, so null or empty text still measures
            // one line, (0, size).
            return new Vector2(width, lines * size);
        }
    }
}
