/*
 * Keeps the viewer's one shared Options object and reads a layout file into it: load_layout fills
 * CurrentOptions.xl in place from the root element's attributes, and each xfield or xlabel child
 * is read by a new item's from_xml. The attr_to_ helpers turn XML attributes into the fonts,
 * rectangles, colours and alignments such items use. Missing or unparsable numbers fall back to
 * defaults through to_int instead of throwing. to_inch and from_inch convert hundredths of an inch
 * to and from text in the current culture.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml;

namespace ixraren
{
	/// <summary>
	/// The current layout and its zoom, 20 being 1:1.
	/// </summary>
	public class Options
	{
		public xlayout xl = new xlayout ();
		public int zoom = 20;
	}

	/// <summary>
	/// Utilities of the lite viewer's library: the current options, the layout read, and the
	/// conversions its items use.
	/// </summary>
	public class Utils
	{
		/// <summary>
		/// Static and created once, so every caller shares the same layout and zoom; load_layout
		/// writes into this object rather than replacing it.
		/// </summary>
		public static Options CurrentOptions = new Options ();

		public static void ShowOk (string a_q)
		{
			MessageBox.Show (a_q, "Gartalia Form", MessageBoxButtons.OK);
		}

		/// <summary>
		/// Reads a_path/a_name.xml into CurrentOptions.xl: the page settings of the Layout element
		/// and its xfield and xlabel items. Attributes that are missing or unreadable keep their
		/// values.
		/// </summary>
		public static xlayout load_layout (string a_path, string a_name)
		{
			xlayout xl = CurrentOptions.xl;
			xl.path = a_path;
			xl.xname = a_name;
			string fn = a_path + "/" + a_name + ".xml";
			// Path and name are set before this check, so a missing file still leaves the layout
			// named, with its other settings untouched.
			if (!File.Exists (fn)) return xl;

			XmlDocument doc = new XmlDocument ();
			// With no resolver, references to external DTDs or entities are not fetched while the
			// file loads.
			doc.XmlResolver = null;
			doc.Load (fn);
			XmlElement el = doc.DocumentElement;
			// bg is on only for the exact text True, while fit and PrintBackground are on unless
			// the text is exactly False; GetAttribute gives an empty string for a missing
			// attribute, so bg then reads false and the other two true.
			xl.HasBackground = el.GetAttribute ("bg") == "True";
			xl.fit = el.GetAttribute ("fit") != "False";
			xl.PrintBackground = el.GetAttribute ("PrintBackground") != "False";
			// Each number passes its current value as the fallback: a missing attribute gives an
			// empty string, TryParse fails, and the value stays.
			xl.margins.Left = to_int (el.GetAttribute ("m_left"), xl.margins.Left);
			xl.margins.Right = to_int (el.GetAttribute ("m_right"), xl.margins.Right);
			xl.margins.Top = to_int (el.GetAttribute ("m_top"), xl.margins.Top);
			xl.margins.Bottom = to_int (el.GetAttribute ("m_bottom"), xl.margins.Bottom);
			xl.scale = to_int (el.GetAttribute ("scale"), xl.scale);
			// Only direct children are read, in document order; any other node name, including
			// whitespace and comment nodes, is skipped.
			foreach (XmlNode n in el.ChildNodes)
			{
				iitem it;
				if (n.Name == "xfield") it = new xfield ();
				else if (n.Name == "xlabel") it = new xlabel ();
				else continue;
				it.from_xml (n);
				xl.xitems.Add (it);
			}
			return xl;
		}

		static int to_int (string a_val, int a_default)
		{
			int res;
			return int.TryParse (a_val, out res) ? res : a_default;
		}

		public static Font attr_to_font (XmlAttributeCollection attr)
		{
			string ff = "Arial";
			float sz = 10;
			FontStyle fs = FontStyle.Regular;
			GraphicsUnit unit = GraphicsUnit.Point;
			byte gdi = 0;
			bool gv = false;
			// Each attribute is parsed in its own try, so a bad Size leaves 10 and the rest still
			// apply; FontFamily and Name both set the family, so whichever comes later in the
			// element wins, though an empty Name is ignored.
			foreach (XmlAttribute pa in attr)
			{
				try
				{
					switch (pa.Name)
					{
						case "Bold": if (pa.Value == "True") fs |= FontStyle.Bold; break;
						case "Italic": if (pa.Value == "True") fs |= FontStyle.Italic; break;
						case "Strikeout": if (pa.Value == "True") fs |= FontStyle.Strikeout; break;
						case "Underline": if (pa.Value == "True") fs |= FontStyle.Underline; break;
						case "Size": sz = float.Parse (pa.Value); break;
						case "FontFamily": ff = pa.Value; break;
						case "Name": if (pa.Value != "") ff = pa.Value; break;
						case "GdiCharSet": gdi = byte.Parse (pa.Value); break;
						case "GdiVerticalFont": gv = pa.Value == "True"; break;
						case "Unit": unit = (GraphicsUnit)Enum.Parse (typeof (GraphicsUnit), pa.Value); break;
					}
				}
				catch (Exception) {}
			}
			return new Font (ff, sz, fs, unit, gdi, gv);
		}

		public static Rectangle attr_to_rect (XmlAttributeCollection attr)
		{
			return new Rectangle (to_int (value (attr, "X"), 0), to_int (value (attr, "Y"), 0), to_int (value (attr, "Width"), 0), to_int (value (attr, "Height"), 0));
		}

		/// <summary>
		/// Reads the A, R, G, B attributes; alpha defaults to opaque, the others to 0.
		/// </summary>
		public static Color attr_to_color (XmlAttributeCollection attr)
		{
			return Color.FromArgb (to_int (value (attr, "A"), 255), to_int (value (attr, "R"), 0), to_int (value (attr, "G"), 0), to_int (value (attr, "B"), 0));
		}

		static string value (XmlAttributeCollection attr, string a_name)
		{
			XmlAttribute a = attr[a_name];
			// attr[a_name] is null for an absent attribute, and to_int then turns that null into
			// its default.
			return a == null ? null : a.Value;
		}

		public static HorizontalAlignment attr_to_align (XmlAttribute attr)
		{
			if (attr != null && attr.Value == "Right") return HorizontalAlignment.Right;
			if (attr != null && attr.Value == "Center") return HorizontalAlignment.Center;
			return HorizontalAlignment.Left;
		}

		public static StringAlignment horizontal_to_string (HorizontalAlignment a_align)
		{
			if (a_align == HorizontalAlignment.Center) return StringAlignment.Center;
			if (a_align == HorizontalAlignment.Right) return StringAlignment.Far;
			return StringAlignment.Near;
		}

		public static ContentAlignment horizontal_to_content (HorizontalAlignment a_align)
		{
			if (a_align == HorizontalAlignment.Center) return ContentAlignment.TopCenter;
			if (a_align == HorizontalAlignment.Right) return ContentAlignment.TopRight;
			return ContentAlignment.TopLeft;
		}

		/// <summary>
		/// Hundredths of an inch as text in the local view, 1234 gives "12.34".
		/// </summary>
		public static string to_inch (int a_val)
		{
			// For 105, 105 / 100 gives 1 and fr is 5, padded to 05, so the result is 1.05 with the
			// culture's separator.
			int fr = a_val % 100;
			return (a_val / 100).ToString () + System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator + (fr < 10 ? "0" : "") + fr.ToString ();
		}

		public static int from_inch (string a_val)
		{
			float val = 0;
			float.TryParse (a_val, out val);
			// A failed parse leaves val at 0; rounding instead of truncating keeps a product that
			// float arithmetic puts just below a whole number on the intended hundredth.
			return (int)Math.Round (val * 100);
		}
	}
}
