/*
 * A positioned, styled text item on a layout. It holds a font, a rectangle, text, alignment,
 * color, a selection flag and an order value. It loads from and saves to XML elements, draws
 * itself in the editor with optional selection handles, prints, hit-tests and places a WinForms
 * control on a panel. Coordinate mapping for drawing, printing and hit-testing goes through
 * Utils.CurrentOptions.xl.lib, which also supplies the default font, color and zoom. Subclasses
 * such as xfield override add_to_panel, from_form, to_csv, get_xtype and Clone to become input
 * fields.
 */
using MIRASUBPROLib;
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Xml;

namespace fenberia
{
    [Serializable()] 
    public class xlabel : iitem, ICloneable
    {
        /// <summary>
        /// Each corner handle is a square 2 * 3 = 6 pixels wide, centred on the corner.
        /// </summary>
        protected const int HandleHalfSize = 3;

        protected Font m_font;
        protected Rectangle m_rect;
        protected string m_text;
        protected string tagname;
        /// <summary>
        /// Holds the control that add_to_panel last placed on a panel. It is replaced and disposed
        /// on the next call.
        /// </summary>
        public Control xcontrol;

        protected bool m_sel;
        protected int m_xorder;
        protected HorizontalAlignment m_align;
        protected Color m_color;

        /// <summary>
        /// New items take the layout's defaults, with empty text, and xorder -1, "not mapped to
        /// a column".
        /// </summary>
        public xlabel()
        {
            tagname = "xlabel";
            // The default font is cloned, so each item owns a separate Font instance. The color is
            // rebuilt from its ARGB value.
            m_font = (Font)Utils.CurrentOptions.xl.default_font.Clone();
            m_color = Color.FromArgb(Utils.CurrentOptions.xl.default_color.ToArgb());
            m_text = "";
            m_xorder = -1;
            m_align = HorizontalAlignment.Left;
        }

        public virtual void from_xml(XmlNode a_node)
        {
            // Child elements are matched by name, and unknown ones are ignored. Missing ones keep
            // the constructor defaults, and for a repeated name the last one wins. An unparsable
            // order value falls back to -1.
            m_align = Utils.attr_to_align(a_node.Attributes["align"]);
            foreach (XmlNode xn in a_node.ChildNodes)
            {
                if (xn.Name == "text") text = xn.InnerText;
                else if (xn.Name == "font") font = Utils.attr_to_font(xn.Attributes);
                else if (xn.Name == "rect") rect = Utils.attr_to_rect(xn.Attributes);
                else if (xn.Name == "color") this.color = Utils.attr_to_color(xn.Attributes, "");
                else if (xn.Name == "order") try { this.xorder = int.Parse(xn.InnerText); } catch (Exception) { this.xorder = -1; }
            }
        }
        /// <summary>
        /// Writes the same element and attribute names that from_xml reads: text, font, rect,
        /// order, color and the align attribute. The root element is named by tagname, so
        /// subclasses produce their own tag.
        /// </summary>
        public virtual XmlNode to_xml(XmlDocument doc)
        {
            // main
            XmlElement xm = doc.CreateElement(tagname);

            // text
            XmlElement xt = doc.CreateElement("text");
            xt.InnerText = text;
            xm.AppendChild(xt);

            // font
            XmlElement xf = doc.CreateElement("font");
            xf.SetAttribute("Bold", font.Bold.ToString());
            xf.SetAttribute("FontFamily", font.FontFamily.Name.ToString());
            xf.SetAttribute("GdiCharSet", font.GdiCharSet.ToString());
            xf.SetAttribute("GdiVerticalFont", font.GdiVerticalFont.ToString());
            xf.SetAttribute("Italic", font.Italic.ToString());
            xf.SetAttribute("Name", font.Name.ToString());
            xf.SetAttribute("Size", font.Size.ToString());
            xf.SetAttribute("Strikeout", font.Strikeout.ToString());
            xf.SetAttribute("Underline", font.Underline.ToString());
            xf.SetAttribute("Unit", font.Unit.ToString());
            xm.AppendChild(xf);

            // rect
            XmlElement xr = doc.CreateElement("rect");
            xr.SetAttribute("X", rect.X.ToString());
            xr.SetAttribute("Y", rect.Y.ToString());
            xr.SetAttribute("Width", rect.Width.ToString());
            xr.SetAttribute("Height", rect.Height.ToString());
            xm.AppendChild(xr);

            // xorder
            XmlElement xorder = doc.CreateElement("order");
            xorder.InnerText = this.xorder.ToString();
            xm.AppendChild(xorder);

            // alignment
            xm.SetAttribute("align", this.m_align.ToString());

            // color
            XmlElement xcolor = doc.CreateElement("color");
            xcolor.SetAttribute("A", this.color.A.ToString());
            xcolor.SetAttribute("R", this.color.R.ToString());
            xcolor.SetAttribute("G", this.color.G.ToString());
            xcolor.SetAttribute("B", this.color.B.ToString());
            xm.AppendChild(xcolor);

            return xm;
        }

        [System.ComponentModel.Description("Text Font")] 
        public virtual Font font { get { return m_font; } set { m_font = value; } }
        [System.ComponentModel.Description("Location and size")]
        public virtual Rectangle rect { get { return m_rect; } set { m_rect = value; } }
        [System.ComponentModel.Description("Default text")]
        public virtual string text { get { return m_text; } set { m_text = value; } }
        [System.ComponentModel.DescriptionAttribute("Text Alignment")] 
        [System.ComponentModel.DefaultValueAttribute(HorizontalAlignment.Left)]
        public virtual HorizontalAlignment TextAlignment { get { return m_align; } set { m_align = value; } }

        // content to be printed
        public virtual void print(Graphics g, int x0, int y0, int scale)
        {
            // lib.print maps the layout rectangle, relative to origin x0, y0 and the scale, into
            // ypos. The font size is scaled by the scale percent, so 10pt at scale 150 becomes
            // 15pt.
            Brush xbrush = new SolidBrush(color);

            VRECTPro xrect = new VRECTProClass();
            xrect.Set(rect.X, rect.Y, rect.Width, rect.Height);

            VRECTPro ypos = new VRECTProClass();

            Utils.CurrentOptions.xl.lib.print(x0, y0, xrect, scale, ypos);

            RectangleF r = new RectangleF(ypos.x, ypos.y, ypos.Width, ypos.Height);

            System.Drawing.Font f = new System.Drawing.Font(font.Name, (font.Size * scale) / 100, font.Style);
            StringFormat sf = new StringFormat();
            sf.Alignment = Utils.horizontal_to_string(m_align);
            g.DrawString(text, f, xbrush, r, sf);
            xbrush.Dispose(); f.Dispose(); sf.Dispose();
        } // print

        public virtual void draw(Graphics g, int a_zoom, bool draw_box)
        {
            VRECTPro xrect = new VRECTProClass();
            xrect.Set(rect.X, rect.Y, rect.Width, rect.Height);

            VRECTPro ypos = new VRECTProClass();

            // lib.draw fills ypos for the given zoom. The code below reads ypos.Width and
            // ypos.Height as the right and bottom corner coordinates, not as sizes.
            Utils.CurrentOptions.xl.lib.draw(xrect, a_zoom, ypos);

            int x0 = ypos.x;
            int y0 = ypos.y;
            int x1 = ypos.Width;
            int y1 = ypos.Height;

            if (draw_box)
            {
                // The box color comes from overridable properties, so subclasses can recolor the
                // selected and unselected boxes.
                Color c = IsSelected ? SelectedColor : c_box;
                Pen p = new Pen(c);

                // A handle is drawn at each of the four corners, and then the outline joining
                // them.
                draw_small_box(g, x0, y0, p);
                draw_small_box(g, x0, y1, p);
                draw_small_box(g, x1, y0, p);
                draw_small_box(g, x1, y1, p);

                draw_big_box(g, x0, y0, x1, y1, p);
                p.Dispose();
            }

            RectangleF r = new RectangleF(x0, y0, x1 - x0, y1 - y0);
            Brush xbrush = new SolidBrush(color);
            // The font size follows the global ZoomPercent, so 12pt at 50 becomes 6pt.
            float x_font_size = font.Size * Utils.CurrentOptions.xl.ZoomPercent / 100;
            System.Drawing.Font f = new System.Drawing.Font(font.FontFamily, x_font_size, font.Style, font.Unit, font.GdiCharSet, font.GdiVerticalFont);
            StringFormat sf = new StringFormat();
            sf.Alignment = Utils.horizontal_to_string(m_align);
            g.DrawString(text, f, xbrush, r, sf);
            xbrush.Dispose(); f.Dispose(); sf.Dispose();
        }
        private void draw_big_box(Graphics g, int a_x0, int a_y0, int a_x1, int a_y1, Pen pen)
        {
            Rectangle r = new Rectangle(a_x0, a_y0, a_x1 - a_x0, a_y1 - a_y0);
            g.DrawRectangle(pen, r);
        }

        private void draw_small_box(Graphics g, int a_x, int a_y, Pen pen)
        {
            // A handle at (100, 50) becomes the rectangle (97, 47, 6, 6).
            Rectangle r = new Rectangle(a_x - HandleHalfSize, a_y - HandleHalfSize, 2 * HandleHalfSize, 2 * HandleHalfSize);
            g.DrawRectangle(pen, r);
        }

        [System.ComponentModel.Browsable(false)] // hide
        public virtual bool IsSelected { get { return m_sel; } set { m_sel = value; } }
        [System.ComponentModel.Browsable(false)] // hide
        public virtual int xorder { get { return m_xorder; } set { m_xorder = value; } }
        [System.ComponentModel.Browsable(false)] // hide
        public virtual Color SelectedColor { get { return Color.Black; } }
        [System.ComponentModel.Browsable(false)] // hide
        public virtual Color c_box { get { return Color.Gray; } }
        [System.ComponentModel.DescriptionAttribute("Text Color")] 
        public virtual Color color { get { return m_color; } set { m_color = value; } }

        /// <summary>
        /// Returns whatever value lib.check yields for the point against this item's layout
        /// rectangle.
        /// </summary>
        public virtual int check(int x, int y)
        {
            VRECTPro xrect = new VRECTProClass();
            xrect.Set(rect.X, rect.Y, rect.Width, rect.Height);

            return Utils.CurrentOptions.xl.lib.check(x, y, xrect);
        }
        public virtual void add_to_panel(Panel a_panel)
        {

            Label label1 = new Label();
            // Uses the same truncating integer zoom scaling as the drawing code. Rect (101, 0, 50,
            // 20) at 150 becomes (151, 0, 75, 30).
            Rectangle r = new Rectangle(
                rect.X * Utils.CurrentOptions.xl.ZoomPercent / 100, 
                rect.Y * Utils.CurrentOptions.xl.ZoomPercent / 100, 
                rect.Width * Utils.CurrentOptions.xl.ZoomPercent / 100, 
                rect.Height * Utils.CurrentOptions.xl.ZoomPercent / 100);
            float x_font_size = font.Size * Utils.CurrentOptions.xl.ZoomPercent / 100;
            System.Drawing.Font xfont = new System.Drawing.Font(font.FontFamily, x_font_size, font.Style, font.Unit, font.GdiCharSet, font.GdiVerticalFont);

            label1.Bounds = r;
            label1.Font = xfont;
            label1.Text = text;
            label1.BorderStyle = BorderStyle.None;
            label1.BringToFront();
            // The transparent background lets the panel behind the label show through.
            label1.BackColor = System.Drawing.Color.Transparent;

            // A Label takes a ContentAlignment, so the stored HorizontalAlignment is converted by
            // Utils.
            label1.TextAlign = Utils.horizontal_to_content(m_align);
            label1.ForeColor = this.color;
            // Replaces any control this item added before, so the panel holds one control per
            // item.
            if (xcontrol != null) { a_panel.Controls.Remove(xcontrol); xcontrol.Dispose(); }
            a_panel.Controls.Add(label1);
            xcontrol = label1;
        }
        /// <summary>
        /// A label has no input to read back, so this does nothing. xfield overrides it to copy the
        /// typed text.
        /// </summary>
        public virtual void from_form() { }

        /// <summary>
        /// old_y acts as the layout height before turning. The new X is that height minus the old
        /// bottom edge, and width and height swap. For example, rect (10, 20, 30, 40) with old_y
        /// 200 becomes (140, 10, 40, 30).
        /// </summary>
        public virtual void rotate_cw(int old_x, int old_y)
        {
            Point xpt = new Point(m_rect.X, m_rect.Y);
            Size xsize = new Size(m_rect.Width, m_rect.Height);

            m_rect.X = old_y - (xpt.Y + xsize.Height);
            m_rect.Y = xpt.X;
            m_rect.Width = xsize.Height;
            m_rect.Height = xsize.Width;
        }
        /// <summary>
        /// old_x acts as the layout width before turning. The new Y is that width minus the old
        /// right edge, and width and height swap. For example, rect (10, 20, 30, 40) with old_x 100
        /// becomes (20, 60, 40, 30).
        /// </summary>
        public virtual void rotate_ccw(int old_x, int old_y)
        {
            Point xpt = new Point(m_rect.X, m_rect.Y);
            Size xsize = new Size(m_rect.Width, m_rect.Height);

            m_rect.X = xpt.Y;
            m_rect.Y = old_x - (xpt.X + xsize.Width);
            m_rect.Width = xsize.Height;
            m_rect.Height = xsize.Width;
        }
        /// <summary>
        /// A label adds nothing to a CSV row. Type code 1 marks a label, and xfield returns 2.
        /// </summary>
        public virtual string to_csv() { return ""; }
        public virtual int get_xtype() { return 1; }
        /// <summary>
        /// Copies the item state into x. The font is cloned so the two items do not share one
        /// instance. tagname and xcontrol are not copied, so the target keeps its own tag and gets
        /// no panel control.
        /// </summary>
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
        /// <summary>
        /// Builds a plain xlabel and fills it with CopyTo. Subclasses override this to keep their
        /// own type.
        /// </summary>
        public virtual Object Clone()
        {
            xlabel x = new xlabel();
            CopyTo(x);
            return x;
        }
    } // e class
} // namespace
