/*
 * An editable variant of xlabel. On a form panel it appears as a bordered multiline TextBox
 * instead of a read-only Label, from_form reads the typed text back, and to_csv turns that text
 * into one quoted CSV value. It reuses xlabel's XML, drawing, printing and copy logic, and changes
 * only the element tag, the box colors and the type code, which is 2 instead of 1.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace fenberia
{
    [Serializable()] 
    public class xfield : xlabel
    {
    /// <summary>
    /// The base constructor runs first and sets the defaults along with tagname "xlabel".
    /// Overwriting tagname here makes to_xml write "xfield" elements.
    /// </summary>
    public xfield()
        {
            tagname = "xfield";
        }
        [System.ComponentModel.BrowsableAttribute(false)] // hide
        public override Color SelectedColor { get { return Color.FromArgb(255, 0, 0, 255); ; } }
        [System.ComponentModel.BrowsableAttribute(false)] // hide
        public override Color c_box { get { return Color.FromArgb(255, 102, 119, 221); } }

        public override void add_to_panel(Panel a_panel)
        {
            TextBox tb = new TextBox();
            // Scales the stored layout rectangle by the global zoom using integer math, so results
            // truncate. For example, X 101 at ZoomPercent 150 gives 15150 / 100 = 151.
            Rectangle r = new Rectangle(
                rect.X * Utils.CurrentOptions.xl.ZoomPercent / 100, 
                rect.Y * Utils.CurrentOptions.xl.ZoomPercent / 100, 
                rect.Width * Utils.CurrentOptions.xl.ZoomPercent / 100, 
                rect.Height * Utils.CurrentOptions.xl.ZoomPercent / 100);
            float x_font_size = font.Size * Utils.CurrentOptions.xl.ZoomPercent / 100;
            System.Drawing.Font xfont = new System.Drawing.Font(font.FontFamily, x_font_size, font.Style, font.Unit, font.GdiCharSet, font.GdiVerticalFont);

            tb.Multiline = true;
            tb.Font = xfont;
            tb.Text = text;
            tb.Bounds = r;
            tb.BorderStyle = BorderStyle.FixedSingle;
            tb.TextAlign = m_align;
            tb.ForeColor = this.color;
            tb.BringToFront();

            // Removes and disposes any control added earlier, so repeated calls leave one box per
            // item. xcontrol then points at the new box, which from_form reads.
            if (xcontrol != null) { a_panel.Controls.Remove(xcontrol); xcontrol.Dispose(); }
            a_panel.Controls.Add(tb);
            xcontrol = tb;
        }
        public override int get_xtype() { return 2; }
        /// <summary>
        /// Reads whatever control add_to_panel last stored in xcontrol, so it must come after that
        /// call.
        /// </summary>
        public override void from_form() { text = this.xcontrol.Text; }
        /// <summary>
        /// For example, the text He said "hi" becomes "He said ""hi""", with the comma included.
        /// </summary>
        public override string to_csv()
        {
            // Each field yields one quoted value followed by a comma, so values from several
            // fields join into one CSV row. A quote in the text is doubled.
            return "\"" + text.Replace("\"", "\"\"") + "\"," ;
        }

        /// <summary>
        /// Creating an xfield rather than calling base.Clone keeps the clone's type, tagname and
        /// type code. CopyTo then copies the shared state, including a clone of the font.
        /// </summary>
        public override Object Clone()
        {
			xfield x = new xfield();
            CopyTo(x);
            return x;
        }
    }
}
