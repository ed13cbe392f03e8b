/*
 * A positioned text item of a layout. It stores text, font, rectangle, color and alignment in
 * layout units and reads and writes them as XML. It draws itself in the editor with corner handles
 * and hit-tests points against its corners and edges. It can also place itself on a panel as a
 * Label and print itself onto a page. Editor positions are units * zoom / 20, while print
 * positions are margins plus units * scale / 100. Subclasses override the panel control,
 * from_form, Clone and the colors, and use CopyTo to carry the stored state.
 */
using System;
using System.Drawing;
using System.Xml;
using System.Windows.Forms;
using System.Drawing.Printing;

namespace ixraren
{
	[Serializable]
	public class xlabel : iitem, ICloneable
	{
		public xlabel ()
		{
		}
		/// <summary>
		/// d is the half-width of a corner handle in draw_small_box and the tolerance that check
		/// allows around each edge.
		/// </summary>
		protected const int d = 3;

		protected Font m_font;
		protected Rectangle m_rect;
		protected string m_text;
		protected string tagname;
		/// <summary>
		/// Holds the control last placed by add_to_panel and stays null until then.
		/// </summary>
		protected Control xcontrol;

		protected HorizontalAlignment m_align;
		protected Color m_color;
		#region iitem
		public virtual void from_xml (XmlNode a_node)
		{
			// align comes from an attribute of the node itself. Child elements may appear in any
			// order, unknown names are skipped, and a missing child leaves its field unchanged.
			m_align = Utils.attr_to_align (a_node.Attributes["align"]);
			foreach (XmlNode it in a_node.ChildNodes)
			{
				if (it.Name == "text") text = it.InnerText;
                    else if (it.Name == "font") font = Utils.attr_to_font (it.Attributes);
                        else if (it.Name == "rect") rect = Utils.attr_to_rect (it.Attributes);
                            else if (it.Name == "color") color = Utils.attr_to_color (it.Attributes);
			}
		}
		/// <summary>
		/// Writes the same text, font, rect, color and align that from_xml reads back.
		/// </summary>
		public virtual XmlNode to_xml (XmlDocument doc)
		{
			XmlElement b = doc.CreateElement (tagname);
		
			XmlElement bt = doc.CreateElement ("text");
			bt.InnerText = text;
			b.AppendChild (bt);
		
			XmlElement bf = doc.CreateElement ("font");
			bf.SetAttribute ("Bold", font.Bold.ToString ());
			bf.SetAttribute ("FontFamily", font.FontFamily.Name.ToString ());
			bf.SetAttribute ("GdiCharSet", font.GdiCharSet.ToString ());
			bf.SetAttribute ("GdiVerticalFont", font.GdiVerticalFont.ToString ());
			bf.SetAttribute ("Italic", font.Italic.ToString ());
			bf.SetAttribute ("Name", font.Name.ToString ());
			bf.SetAttribute ("Size", font.Size.ToString ());
			bf.SetAttribute ("Strikeout", font.Strikeout.ToString ());
			bf.SetAttribute ("Underline", font.Underline.ToString ());
			bf.SetAttribute ("Unit", font.Unit.ToString ());
			b.AppendChild (bf);
		  
			XmlElement br = doc.CreateElement ("rect");
			br.SetAttribute ("X", rect.X.ToString ());
			br.SetAttribute ("Y", rect.Y.ToString ());
			br.SetAttribute ("Width", rect.Width.ToString ());
			br.SetAttribute ("Height", rect.Height.ToString ());
			b.AppendChild (br);

			XmlElement bc = doc.CreateElement ("color");
			bc.SetAttribute ("A", color.A.ToString ());
			bc.SetAttribute ("R", color.R.ToString ());
			bc.SetAttribute ("G", color.G.ToString ());
			bc.SetAttribute ("B", color.B.ToString ());
			b.AppendChild (bc);
			// align is set as an attribute of the item element rather than as a child, matching
			// where from_xml reads it.
			b.SetAttribute ("align", m_align.ToString ());
			return b;
		}
		public virtual void print (Graphics g)
		{
			// Page position is the margin plus the rect scaled by scale percent; with margins.Left
			// 100, X 200 and scale 50 this gives 200. The font size is scaled by the same percent
			// so text keeps its proportion to the box.
			int ax0 = Utils.CurrentOptions.xl.margins.Left + rect.X * Utils.CurrentOptions.xl.scale / 100;
			int ay0 = Utils.CurrentOptions.xl.margins.Top + rect.Y * Utils.CurrentOptions.xl.scale / 100;
			int aw = rect.Width * Utils.CurrentOptions.xl.scale / 100;
			int ah = rect.Height * Utils.CurrentOptions.xl.scale / 100;
			RectangleF rt = new RectangleF (ax0, ay0, aw, ah);
			Brush brush = new SolidBrush (color);
			Font nt = new Font (font.Name, font.Size * Utils.CurrentOptions.xl.scale / 100f, font.Style);
			System.Drawing.StringFormat sf = new System.Drawing.StringFormat ();
			sf.Alignment = Utils.horizontal_to_string (m_align);
			g.DrawString (text, nt, brush, rt, sf);
			brush.Dispose (); nt.Dispose (); sf.Dispose ();
		}
		public virtual void draw (Graphics g, bool is_sel, int a_zoom)
		{
			// Both edges are converted separately, so the box width is ax1 - ax0 and matches the
			// handle positions. For X=3, Width=3 at zoom 30 this gives ax0=4, ax1=9 and a width of
			// 5, while scaling the width alone would give 4.
			int ax0 = rect.X * a_zoom / 20;
			int ay0 = rect.Y * a_zoom / 20;
			int ax1 = (rect.X + rect.Width) * a_zoom / 20;
			int ay1 = (rect.Y + rect.Height) * a_zoom / 20;
			// Subclasses override c_sel and c_box to give their own handle colors.
			Color c = is_sel ? c_sel : c_box;
			Pen p = new Pen (c);
			draw_small_box (g, ax0, ay0, p);
			draw_small_box (g, ax0, ay1, p);
			draw_small_box (g, ax1, ay0, p);
			draw_small_box (g, ax1, ay1, p);
			draw_big_box (g, ax0, ay0, ax1, ay1, p);
			RectangleF rt = new RectangleF (ax0, ay0, ax1 - ax0, ay1 - ay0);
			Brush brush = new SolidBrush (color);
			// The text size follows Utils.CurrentOptions.zoom rather than a_zoom, so the two must
			// agree for text to fit its box.
			float ow = font.Size * Utils.CurrentOptions.zoom / 20.0F;
			Font nt = new Font (font.FontFamily, ow, font.Style, font.Unit, font.GdiCharSet, font.GdiVerticalFont);
			System.Drawing.StringFormat sf = new System.Drawing.StringFormat ();
			sf.Alignment = Utils.horizontal_to_string (m_align);
			g.DrawString (text, nt, brush, rt, sf);
			p.Dispose (); brush.Dispose (); nt.Dispose (); sf.Dispose ();
    }
		private void draw_big_box (Graphics g, int a_x0, int a_y0, int a_x1, int a_y1, Pen pen)
		{
			Rectangle r = new Rectangle (a_x0, a_y0, a_x1 - a_x0, a_y1 - a_y0);
			g.DrawRectangle (pen, r);
		}
		private void draw_small_box (Graphics g, int a_x, int a_y, Pen pen)
		{
			Rectangle r = new Rectangle (a_x - d, a_y - d, 2 * d, 2 * d);
			g.DrawRectangle (pen, r);
		}
		/// <summary>
		/// Returns 4/3 for the top-left/top-right corners and 2/1 for the bottom-left/bottom-right
		/// corners. It returns 7/5 for the left/right edges, 6/8 for the bottom/top edges, 0 for
		/// the inside and -1 for a miss. For rect (10,10,50,20), (12,30) gives 2.
		/// </summary>
		public virtual int check (int x, int y)
		{
		    if (x >= rect.X - d && x <= rect.X + d)
		    {
		        if (y >= rect.Y - d && y <= rect.Y + d) return 4;
		        if (y >= rect.Y + rect.Height - d && y <= rect.Y + rect.Height + d) return 2;
		        if (y >= rect.Y - d && y <= rect.Y + rect.Height + d) return 7;
		        // An x inside the left strip returns here, so such a point never reaches the top,
		        // bottom or inside tests below.
		        return -1;
		    }
		    if (x >= rect.X + rect.Width - d && x <= rect.X + rect.Width + d)
		    {
		        if (y >= rect.Y - d && y <= rect.Y + d) return 3;
		        if (y >= rect.Y + rect.Height - d && y <= rect.Y + rect.Height + d) return 1;
		        if (y >= rect.Y - d && y <= rect.Y + rect.Height + d) return 5;
		        return -1;
		    }
		    // This is reached only when x lies outside both side strips, so these tests catch the
		    // middle parts of the bottom and top edges.
		    if (x >= rect.X - d && x <= rect.X + rect.Width + d && y >= rect.Y + rect.Height - d && y <= rect.Y + rect.Height + d) return 6;
		    if (x >= rect.X - d && x <= rect.X + rect.Width + d && y >= rect.Y - d && y <= rect.Y + d) return 8;
		    if (x >= rect.X && x <= rect.X + rect.Width && y >= rect.Y && y <= rect.Y + rect.Height) return 0;
		    return -1;
		}
		public virtual void add_to_panel (Panel a_panel)
		{
			Label lt = new Label ();

			Rectangle rx = new Rectangle (rect.X * Utils.CurrentOptions.zoom / 20, rect.Y * Utils.CurrentOptions.zoom / 20, rect.Width * Utils.CurrentOptions.zoom / 20, rect.Height * Utils.CurrentOptions.zoom / 20);
			float ow = font.Size * Utils.CurrentOptions.zoom / 20.0F;
			Font tf = new Font (font.FontFamily, ow, font.Style, font.Unit, font.GdiCharSet, font.GdiVerticalFont);
			lt.Bounds = rx;
			lt.Font = tf;
			lt.Text = text;
			lt.BorderStyle = BorderStyle.None;
			lt.BringToFront ();
			// A transparent background lets the layout's background image show through around the
			// text.
			lt.BackColor = Color.Transparent;
			// A Label aligns by ContentAlignment, so the stored HorizontalAlignment goes through
			// Utils.horizontal_to_content.
			lt.TextAlign = Utils.horizontal_to_content (m_align);
			lt.ForeColor = color;
			if (xcontrol != null) { a_panel.Controls.Remove (xcontrol); xcontrol.Dispose (); }
			a_panel.Controls.Add (lt);
			xcontrol = lt;
		}
		/// <summary>
		/// A label has no user input to read back, so this does nothing.
		/// </summary>
		public virtual void from_form ()
		{
		}
		protected void CopyTo (xlabel it)
		{
			// The Font reference is shared with the clone. tagname and xcontrol are not copied, so
			// a clone has no control until add_to_panel runs.
			it.m_font = m_font;
			it.m_rect = m_rect;
			it.m_text = m_text;
			it.m_align = m_align;
			it.m_color = m_color;
		}
		/// <summary>
		/// This always builds a plain xlabel; subclasses override Clone to keep their own type.
		/// </summary>
		public virtual object Clone ()
		{
			xlabel it = new xlabel ();
			CopyTo (it);
			return it;
		}
		#endregion
		#region xlayout
		public Font font 
		{
			get { return m_font; }
			set { m_font = value; }
		}
		public Rectangle rect 
		{
			get { return m_rect; }
			set { m_rect = value; }
		}
		public string text 
		{
			get { return m_text; }
			set { m_text = value; }
		}
		#endregion

		#region General Properties
		/// <summary>
		/// Get/Set the alignment of the text
		/// </summary>
		[System.ComponentModel.Description("Text Alignment"),
		System.ComponentModel.DefaultValue(typeof(HorizontalAlignment),"Left")]
		public virtual HorizontalAlignment TextAlignment
		{
			get { return m_align; }
			set { m_align = value; }
		}
		/// <summary>
		/// Get/Set the color of the text
		/// </summary>
		[System.ComponentModel.Description("Text Color")]
		public virtual Color color
		{
			get { return m_color; }
			set {m_color = value; }
		}
		/// <summary>
		/// Browsable(false) hides these handle colors from a property grid.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public virtual Color c_sel 
		{
			get { return Color.Black; }
		}
		[System.ComponentModel.Browsable(false)]
		public virtual Color c_box 
		{
			get { return Color.Gray; }
		}
		#endregion

	}
}
