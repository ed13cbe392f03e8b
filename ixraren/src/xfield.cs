/*
 * An editable variant of xlabel that keeps its stored data, XML form and printing. On a panel it
 * shows a bordered multiline TextBox instead of a Label, and from_form copies what the user typed
 * back into text. Its selection and box colors are shades of blue.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Printing;

namespace ixraren
{
	[Serializable]
	public class xfield : xlabel
	{
		public xfield () : base ()
		{
		    // to_xml uses tagname as the element name, so saved fields are written under a tag
		    // distinct from labels.
		    tagname = "xfield";
		    font = Utils.CurrentOptions.xl.DefaultFont;
        }
		public override void add_to_panel (Panel a_panel)
		{
			TextBox lt = new TextBox ();
			// Layout units map to pixels as value * zoom / 20, with integer truncation; rect.X =
			// 100 at zoom 30 gives 150 pixels.
			Rectangle rx = new Rectangle (rect.X * Utils.CurrentOptions.zoom / 20, rect.Y * Utils.CurrentOptions.zoom / 20, rect.Width * Utils.CurrentOptions.zoom / 20, rect.Height * Utils.CurrentOptions.zoom / 20);
			float ow = font.Size * Utils.CurrentOptions.zoom / 20.0F;

			Font tf = new Font (font.FontFamily, ow, font.Style, font.Unit, font.GdiCharSet, font.GdiVerticalFont);

			lt.Multiline = true;

			lt.Font = tf;
			lt.Text = text;
			lt.Bounds = rx;
			lt.BorderStyle = BorderStyle.FixedSingle;
			lt.TextAlign = m_align;
			lt.ForeColor = color;
			lt.BringToFront ();

			// Removing and disposing the previous control keeps at most one control per item on
			// the panel.
			if (xcontrol != null) { a_panel.Controls.Remove (xcontrol); xcontrol.Dispose (); }
			a_panel.Controls.Add (lt);
			xcontrol = lt;
		}
		public override void from_form ()
		{
			// xcontrol is set only by add_to_panel, so that must run before this.
			text = xcontrol.Text;
		}
		public override object Clone ()
		{
			xfield it = new xfield ();
			CopyTo (it);
			return it;
		}
		[System.ComponentModel.Browsable(false)]
		public override Color c_sel 
		{
			get { return Color.FromArgb (255, 0, 0, 255); }
		}
		[System.ComponentModel.Browsable(false)]
		public override Color c_box 
		{
			get { return Color.FromArgb (255, 102, 119, 221); }
		}

	}
}
