using System;
using System.Drawing;
using System.Windows.Forms;

namespace fenberia
{
    // the rest of xlabel: new items, copies, and the iitem names
    public partial class xlabel
    {
        /// <summary>
        /// New items take the layout's defaults, with empty text, and xorder -1, "not mapped to
        /// a column".
        /// </summary>
        public xlabel()
        {
            tagname = "xlabel";
            m_font = (Font)Utils.CurrentOptions.xl.default_font.Clone();
            m_color = Color.FromArgb(Utils.CurrentOptions.xl.default_color.ToArgb());
            m_text = "";
            m_xorder = -1;
            m_align = HorizontalAlignment.Left;
        }

        protected void CopyTo(xlabel x)
        {
            x.m_font = (Font)m_font.Clone();
            x.m_rect = m_rect;
            x.m_text = m_text;
            x.m_sel = m_sel;
            x.m_xorder = m_xorder;
            x.m_align = m_align;
            x.m_color = m_color;
        }

        [System.ComponentModel.Browsable(false)] // hide
        public Rectangle Bounds { get { return rect; } set { rect = value; } }
        [System.ComponentModel.Browsable(false)] // hide
        public Color SelectionColor { get { return SelectedColor; } }
        public void Draw(Graphics g, int a_zoom, bool draw_box) { draw(g, a_zoom, draw_box); }
    }
}
