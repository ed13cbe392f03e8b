using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Collections;
using System.Xml;
using System.Xml.Serialization;
using System.Text;
using System.Text.RegularExpressions;
using System.IO;
using MIRASUBPROLib;

namespace fenberia
{
	/// <summary>
	/// UndoManager provides undo/redo features for the current layout object, which supports the ICloneable interface.
	/// Includes:
	/// 1) Copy object to store
	/// 2) Restore from store and put on in media for editing
	/// </summary>
	public class UndoManager
	{
		/// <summary>
		/// Snapshots of the layout, oldest first. ptr is how many of them count as current history:
		/// l[ptr-1] is the state on screen, and the entries from ptr on can be redone.
		/// </summary>
		private ArrayList l = new ArrayList();
		private int ptr = 0;

		public UndoManager()
		{
		}

		/// <summary>
		/// Saving after an undo first drops the redo entries past ptr, so a new edit ends the redo
		/// branch.
		/// </summary>
		public void Save()
		{
			//trim list if elements are exist after ptr
			int n = l.Count - ptr;
			if (n>0) 
				l.RemoveRange(ptr, n); 

			// A clone is stored, so later edits to the live layout do not change the snapshot.
			l.Add(Utils.CurrentOptions.xl.Clone());

			// After a save nothing is left to redo, because ptr equals Count.
			ptr = l.Count;
		}
		public void Undo()
		{
			// When CanUndo is false, ptr is not moved. The current snapshot l[ptr-1] is still
			// cloned back, so undo at the floor resets the layout to the oldest state.
			if (CanUndo()) ptr--;
			// Count>0 with ptr 0 only happens if items exist without a Save. In that case l[-1]
			// would throw.
			if (l.Count>0)
			{
				xlayout xl = (xlayout)l[ptr-1];
				Utils.CurrentOptions.xl = (xlayout)xl.Clone();
			}

		}
		public void Redo()
		{
			if (CanRedo())
			{
				// l[ptr] is the state that follows the current one. Its clone becomes live, and
				// then ptr moves past it.
				xlayout xl = (xlayout)l[ptr];
				Utils.CurrentOptions.xl = (xlayout)xl.Clone();
				ptr++;
			}

		}

		/// <summary>
		/// At least two snapshots are needed, because undo restores l[ptr-1] after the decrement
		/// and the first snapshot is the floor. For example, with three saves ptr is 3; undo makes
		/// it 2 and restores l[1].
		/// </summary>
		public bool CanUndo()
		{
			if(ptr>1)
				return true;
			else
				return false;
		}
		public bool CanRedo()
		{
			if(ptr<l.Count)
				return true;
			else
				return false;
		}

		public void Clear()
		{
			l.Clear();
			ptr = 0;
		}
	}	

	public class Utils
	{
		///<summary>
		/// Main options object (options.xml)
		/// </summary>
		public static Options CurrentOptions;

		/// <summary>
		/// init options once
		/// </summary>
		public static void Initialize()
		{
			load_options();
		}

		public static bool changes = false;

		/// <summary>
		/// make safe value from external data
		/// </summary>
		/// <param name="a_val"></param>
		/// <param name="a_default"></param>
		/// <returns></returns>
		public static int ParseOrDefault (string a_val, int a_default)
		{
			// If the text is null, empty, not an integer or out of int range, int.Parse throws and
			// the default is returned.
			int res = a_default;
			try
			{
				res = int.Parse(a_val);
			}
			catch (Exception) {}

			return res;
		}
		public static string ParseOrDefault (string a_val, string a_default)
		{
			string res = a_default;
			try
			{
				// Plain assignment cannot throw, so a null a_val comes back as null and the
				// default is never used.
				res = a_val;
			}
			catch (Exception) {}

			return res;
		}
		public static string ParseOrDefault (object a_val, string a_default)
		{
			string res = a_default;
			try
			{
				// A null a_val throws on ToString and yields the default.
				res = a_val.ToString();
			}
			catch (Exception) {}

			return res;
		}

		/// <summary>
		/// show MessageBox with OK\Cancel buttons and returns true if Ok pressed
		/// </summary>
		/// <param name="a_q"></param>
		/// <returns></returns>
		public static bool mb_ok_cancel(string a_q)
		{
			return (MessageBox.Show(a_q,"Gartalia Form",MessageBoxButtons.OKCancel)==DialogResult.OK);
		}
		public static bool ShowOk(string a_q)
		{
			return (MessageBox.Show(a_q,"Gartalia Form",MessageBoxButtons.OK)==DialogResult.OK);
		}

		/// <summary>
		/// Dump Options object to options.xml
		/// </summary>
		public static void save_options()
		{
			XmlSerializer xs = new XmlSerializer(typeof(fenberia.Options));
			
			// FileMode.Create truncates an existing options.xml. Closing the writer also closes
			// this stream.
			Stream stream = new FileStream("options.xml",FileMode.Create);
			XmlWriter writer = new XmlTextWriter(stream,System.Text.Encoding.UTF8);
			xs.Serialize(writer,CurrentOptions);

			writer.Close();
		}
		/// <summary>
		/// Read Options object from options.xml
		/// </summary>
		public static void load_options()
		{
			// When there is no file, defaults come from a fresh Options. Nothing is written until
			// save_options runs.
			if (File.Exists("options.xml"))
			{
				XmlSerializer xs = new XmlSerializer(typeof(fenberia.Options));
				
				Stream stream = new FileStream("options.xml",FileMode.Open);
				XmlTextReader reader = new XmlTextReader(stream);
				// DTDs are refused, so an options.xml that contains one fails to deserialize
				// instead of being expanded.
				reader.DtdProcessing = DtdProcessing.Prohibit;
				CurrentOptions = (Options)xs.Deserialize(reader);

				reader.Close();
				stream.Close();
			}
			else 	
			{
				CurrentOptions = new Options();
			}

		}

		/// <summary>
		/// save_layout write xml layout file
		/// </summary>
		/// <param name="xl"></param>
		public static void save_layout(xlayout xl)
		{
			save_layout(xl, Utils.datapath);
		}
		/// <summary>
		/// save_layout write xml layout file into specified path
		/// </summary>
		public static void save_layout(xlayout xl, string a_path)
		{
			//On empty name return immediately
			if (xl.xname=="") return;

			// The name is used as given in the file path. No characters are stripped.
			string fn = a_path + "/" + xl.xname + ".xml";

			XmlDocument doc=new XmlDocument();

			XmlElement el=doc.CreateElement("Layout");
			el.SetAttribute("bg", xl.HasBackground.ToString());
			el.SetAttribute("fit", xl.fit.ToString());
			
			el.SetAttribute("m_left", xl.margins.Left.ToString());
			el.SetAttribute("m_right", xl.margins.Right.ToString());
			el.SetAttribute("m_top", xl.margins.Top.ToString());
			el.SetAttribute("m_bottom", xl.margins.Bottom.ToString());
			el.SetAttribute("scale", xl.scale.ToString());
			el.SetAttribute("PrintBackground", xl.PrintBackground.ToString());
			el.SetAttribute("TileX", xl.TileX.ToString());
			el.SetAttribute("TileY", xl.TileY.ToString());

			el.SetAttribute("ColorA", xl.default_color.A.ToString());
			el.SetAttribute("ColorR", xl.default_color.R.ToString());
			el.SetAttribute("ColorG", xl.default_color.G.ToString());
			el.SetAttribute("ColorB", xl.default_color.B.ToString());

			foreach (iitem ii in xl.xitems)
			{
				XmlNode n = ii.to_xml(doc);
				el.AppendChild(n);
			}
			doc.AppendChild(el);

			XmlTextWriter fs = new XmlTextWriter(fn, System.Text.Encoding.Default);
			fs.Formatting = Formatting.Indented;
			
			// The declaration names the same system ANSI encoding the writer uses, so the file
			// reads back with a matching charset.
			String PItext = "version=\"1.0\"" + " encoding=\"" + Encoding.Default.WebName + "\"";

			fs.WriteProcessingInstruction("xml", PItext);
			doc.WriteTo(fs); 
			fs.Flush();
			fs.Close();


		}
		/// <summary>
		/// Load xml layout from datapath
		/// </summary>
		/// <param name="a_name"></param>
		/// <returns></returns>
		public static xlayout load_layout(string a_name)
		{
			return load_layout(datapath + "/",a_name);
		}
		/// <summary>
		/// load xml layout from specified path
		/// </summary>
		/// <param name="a_path"></param>
		/// <param name="a_name"></param>
		/// <returns></returns>
		public static xlayout load_layout(string a_path,string a_name)
		{
			// This is not a copy. The current layout object itself is renamed and filled, and it
			// is also what is returned.
			xlayout xl = CurrentOptions.xl;	//init default values
			xl.xname = a_name;

			string fn = a_path;
			// An empty name makes the file a_path + ".xml". With the datapath overload that is
			// "<datapath>/.xml".
			if (a_name != "")
				fn = fn + "/" + a_name;
			fn += ".xml";

			if (File.Exists(fn))
			{
				XmlDocument doc=new XmlDocument();
				// With no resolver, external entities and DTDs referenced by the file are not
				// fetched.
				doc.XmlResolver = null;
				doc.Load(fn);

				XmlNodeList elems = doc.GetElementsByTagName("Layout");
				if (elems.Count>0)
				{
					try
					{
						// Each attribute gets its own try, so a missing attribute (null
						// Attributes[...] throws) keeps the existing value and the rest still
						// load.
						xl.HasBackground = Utils.ParseOrDefault(elems[0].Attributes["bg"].Value,"False")=="True";
					}
					catch (Exception) {}
					try
					{
						xl.fit = Utils.ParseOrDefault(elems[0].Attributes["fit"].Value,"False")=="True";
					}
					catch (Exception) {}
					try
					{
						xl.margins.Top = Utils.ParseOrDefault(elems[0].Attributes["m_top"].Value,100);
					}
					catch (Exception) {}
					try
					{
						xl.margins.Bottom = Utils.ParseOrDefault(elems[0].Attributes["m_bottom"].Value,100);
					}
					catch (Exception) {}
					try
					{
						xl.margins.Left = Utils.ParseOrDefault(elems[0].Attributes["m_left"].Value,100);
					}
					catch (Exception) {}
					try
					{
						xl.margins.Right = Utils.ParseOrDefault(elems[0].Attributes["m_right"].Value,100);
					}
					catch (Exception) {}
					try
					{
						xl.scale = Utils.ParseOrDefault(elems[0].Attributes["scale"].Value,100);
					}
					catch (Exception) {}
					try
					{
						xl.PrintBackground = Utils.ParseOrDefault(elems[0].Attributes["PrintBackground"].Value,"True")=="True";
					}
					catch (Exception) {}
					try
					{
						xl.TileX = Utils.ParseOrDefault(elems[0].Attributes["TileX"].Value,1);
					}
					catch (Exception) {}
					try
					{
						xl.TileY = Utils.ParseOrDefault(elems[0].Attributes["TileY"].Value,1);
					}
					catch (Exception) {}
					try
					{
						// save_layout never writes "zoom", so a file saved here always keeps the
						// current ZoomPercent.
						xl.ZoomPercent = Utils.ParseOrDefault(elems[0].Attributes["zoom"].Value,100);
					}
					catch (Exception) {}
					try
					{
						xl.default_color = Utils.attr_to_color(elems[0].Attributes,"Color");
					}
					catch (Exception) {}

					// Only xfield and xlabel children are read, and other element names are
					// skipped.
					XmlNodeList nl = elems[0].ChildNodes;
					
					foreach (XmlNode n in nl)
					{
						iitem ii;
						if (n.Name == "xfield") 
						{	ii = new xfield();
						}
						else
							if (n.Name == "xlabel")
						{
							ii = new xlabel();
						}
						else
							continue;
						ii.from_xml(n);
						// Items are appended to the existing xitems. Any items already in the
						// current layout stay in front of the loaded ones.
						xl.xitems.Add(ii);
					}

				}
			}

			return xl;
		}

		public static void start_waiting()
		{
			Cursor.Current = Cursors.WaitCursor;
		}

		public static void stop_waiting()
		{
			Cursor.Current = Cursors.Default;
		}

		/// <summary>
		/// attr_to_font make text Font object from XmlAttributes
		/// </summary>
		/// <param name="attr"></param>
		/// <returns></returns>
		public static Font attr_to_font(System.Xml.XmlAttributeCollection attr)
		{
			Font font;

			string ff="Arial";
			float sz=10;
			FontStyle fs=FontStyle.Regular;
			GraphicsUnit unit=GraphicsUnit.Point;
			byte gdi=0;
			bool gv=false;

			// Attributes are applied in document order, so a later FontFamily or Name overrides an
			// earlier one. Malformed values keep the defaults (Arial, 10, Regular, Point).
			foreach (XmlAttribute pa in attr)
			{
				try
				{
					switch (pa.Name)
					{
						case "Bold":
							if (pa.Value == "True") fs |= FontStyle.Bold;
							break;
						case "Italic":
							if (pa.Value == "True") fs |= FontStyle.Italic;
							break;
						case "Strikeout":
							if (pa.Value == "True") fs |= FontStyle.Strikeout;
							break;
						case "Underline":
							if (pa.Value == "True") fs |= FontStyle.Underline;
							break;
						case "Size":
							sz = float.Parse(pa.Value);
							break;
						case "FontFamily":
							ff = pa.Value;
							break;
						case "Name":
							// An empty Name is ignored, while an empty FontFamily is taken as
							// given.
							if (pa.Value != "") ff = pa.Value;
							break;
						case "GdiCharSet":
							gdi = byte.Parse(pa.Value);
							break;
						case "GdiVerticalFont":
							gv = pa.Value == "True";
							break;
						case "Unit":
							switch (pa.Value)
							{
								case "Display":
									unit = GraphicsUnit.Display;
									break;
								case "Document":
									unit = GraphicsUnit.Document;
									break;
								case "Inch":
									unit = GraphicsUnit.Inch;
									break;
								case "Millimeter":
									unit = GraphicsUnit.Millimeter;
									break;
								case "Pixel":
									unit = GraphicsUnit.Pixel;
									break;
								case "Point":
									unit = GraphicsUnit.Point;
									break;
								case "World":
									unit = GraphicsUnit.World;
									break;
							}
							break;
					}
				}
				catch (Exception) {}
			}

			font = new Font(ff,sz,fs,unit,gdi,gv);

			return font;

		}
		/// <summary>
		/// attr_to_rect make Rectangle object from XmlAttributes
		/// </summary>
		/// <param name="attr"></param>
		/// <returns></returns>
		public static Rectangle attr_to_rect(System.Xml.XmlAttributeCollection attr)
		{
			// Missing or unparsable X/Y/Width/Height stay at 0.
			Rectangle r = new Rectangle(0,0,0,0);

			foreach (XmlAttribute pa in attr)
			{
				try
				{
					switch (pa.Name)
					{
						case "X":
							r.X = int.Parse(pa.Value);
							break;
						case "Y":
							r.Y = int.Parse(pa.Value);
							break;
						case "Width":
							r.Width = int.Parse(pa.Value);
							break;
						case "Height":
							r.Height = int.Parse(pa.Value);
							break;
					}
				}
				catch (Exception) {}
			}

			return r;
		}
		/// <summary>
		/// attr_to_color make Color object from XmlAttributes
		/// argb_prefix is prefix for A,R,G,B atrributes
		/// </summary>
		/// <param name="attr"></param>
		/// <param name="prefix"></param>
		/// <returns></returns>
		public static Color attr_to_color(System.Xml.XmlAttributeCollection attr, string prefix)
		{
			// Alpha defaults to opaque. A missing component keeps its default, and FromArgb throws
			// when any value is outside 0..255.
			int a = 255;
			int r = 0;
			int g = 0;
			int b = 0;

			foreach (XmlAttribute pa in attr)
			{
				try
				{
					if (pa.Name == (prefix + "A")) 
						a = int.Parse(pa.Value);
					else if (pa.Name == (prefix + "R")) 
						r = int.Parse(pa.Value);
					else if (pa.Name == (prefix + "G")) 
						g = int.Parse(pa.Value);
					else if (pa.Name == (prefix + "B")) 
						b = int.Parse(pa.Value);
				}
				catch (Exception) {}
			}

			return Color.FromArgb(a, r, g, b);
		}


		/// <summary>
		/// attr_to_align makes alignment from string. (see xlabel_to_template)
		/// </summary>
		/// <param name="attr"></param>
		/// <returns></returns>
		public static HorizontalAlignment attr_to_align(System.Xml.XmlAttribute attr)
		{
			// A null attribute throws on .Value and falls back to Left, as unknown text does.
			try
			{
				switch (attr.Value)
				{
					case "Left":
						return HorizontalAlignment.Left;
					case "Right":
						return HorizontalAlignment.Right;
					case "Center":
						return HorizontalAlignment.Center;
				}
			}
			catch (Exception)
			{
				return HorizontalAlignment.Left;
			}
			return HorizontalAlignment.Left;
		}

		/// <summary>
		/// return string array of all available layout files in datapath folder
		/// </summary>
		/// <returns></returns>
		public static ArrayList get_layout_list()
		{
			ArrayList l = new ArrayList();
			string[] s;
			try
			{
				s = Directory.GetFiles(Utils.datapath);
			}
			catch(Exception) 
			{
				Utils.ShowOk("Cannot find Layout folder. It is recommended to reinstall Gartalia Form.");
				Directory.CreateDirectory(Utils.datapath);
				// The folder was just created and is empty, so an empty list is returned.
				s = new string[]{""};
				return l;
			}
			// Groups are folder, base name and extension. Only names with exactly one dot and a
			// lowercase "xml" extension are listed, so "a.b.xml" and "a.XML" are left out. The
			// folder ends at a backslash or, under Mono, a slash.
			Regex pa = new Regex(@"(.*)[\\/]([^\.]+)\.([^\.]+)");

			string sn;
			foreach(string fn in s)
			{
				Match m = pa.Match(fn);
				if (m.Success)
				{
					if (m.Groups[3].ToString() == "xml")
					{
						sn = m.Groups[2].ToString();
						l.Add(sn);
					}
				}
			}
			return l;
		}

		/// <summary>
		/// datapath is path to layout files folder (safer then exepath\layout)
		/// </summary>
		public static string datapath 
		{
			get 
			{
				// Both paths are computed once and cached in the static fields, where "" means not
				// computed yet.
				if (m_datapath != "") return m_datapath;

				m_datapath = exepath + "/layout";
				return m_datapath;
			}
		}

		private static string m_datapath = "";
		private static string m_exepath = "";
		/// <summary>
		/// exepath is path to application folder
		/// </summary>
		public static string exepath 
		{
			get 
			{
				if (m_exepath != "") return m_exepath;

				string path = System.Windows.Forms.Application.ExecutablePath;
				// Keeps everything before the last backslash or slash, the folder of the
				// executable. Without either the whole path is used.
				Regex pa = new Regex(@"^(.*)[\\/]([^\\/]+)$");
				Match m = pa.Match(path);
				if (m.Success)
					m_exepath = m.Groups[1].ToString();
				else
					m_exepath = path;

				return m_exepath;
			}
		}

		/// <summary>
		/// to_inch tranlate micro-inch integer value to string in local view
		/// </summary>
		/// <param name="a_val"></param>
		/// <returns></returns>
		public static string to_inch(int a_val)
		{
			// Values are in hundredths of an inch. For example, 1234 gives "12.34" and 105 gives
			// "1.05". A negative value such as -105 gives "-1.-05".
			string res = "";
			int i = a_val / 100;
			int fr = a_val % 100;
			
			res = i.ToString() + System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
			if (fr<10) 
				res = res + "0" + fr.ToString();
			else
				res = res + fr.ToString();

			return res;
		}
		/// <summary>
		/// from_inch translate local view to miro-inch integer representation
		/// </summary>
		/// <param name="a_val"></param>
		/// <returns></returns>
		public static int from_inch(string a_val)
		{

			float val = 0;
			try
			{
				// The string is parsed in the current culture, matching to_inch. Bad input counts
				// as 0.
				val = float.Parse(a_val);
			}
			catch (Exception) {}

			val *= 100;

			// Rounded to the nearest hundredth, so "1.239" becomes 124 and "1.05", which in float
			// times 100 falls just below 105, stays 105.
			int res = (int)Math.Round(val);
			return res;
		}
		/// <summary>
		/// show_help - runs external shell program for open helper file (CHM or TXT)
		/// </summary>
		/// <param name="a_file"></param>
		/// <returns></returns>
		public static bool show_help(string a_file)
		{
			bool b = true;
			string h = exepath + "/help/" + a_file;
			try
			{
				// The shell opens the file with its associated program. Any failure is reported as
				// a missing file.
				open_document(h);
			}
			catch(Exception) 
			{
				ShowOk("Cannot find help file " + h);
				b = false;
			}
			return b;
		}

		/// <summary>
		/// open_document opens a document with its associated program. Under Mono, which does
		/// not hand documents to the desktop, xdg-open opens it; a missing file throws as on
		/// Windows.
		/// </summary>
		/// <param name="a_fn"></param>
		public static void open_document(string a_fn)
		{
			if (Path.DirectorySeparatorChar == '\\')
				System.Diagnostics.Process.Start(a_fn);
			else if (!File.Exists(a_fn))
				throw new FileNotFoundException(a_fn);
			else
				System.Diagnostics.Process.Start("xdg-open", "\"" + a_fn + "\"");
		}

		/// <summary>
		/// test_image_file check that picture is available
		/// </summary>
		/// <param name="a_fn"></param>
		/// <returns></returns>
		public static bool test_image_file(string a_fn)
		{
			try
			{
				if (System.IO.File.Exists(a_fn))
				{
					// Constructing the Bitmap is the check itself: an unreadable image throws and
					// returns false. Stream and bitmap are closed either way.
					using (System.IO.FileStream fs = System.IO.File.OpenRead(a_fn))
					using (Bitmap bm  = new Bitmap(fs))
					{
						// Under Mono data that is no image still makes a Bitmap, whose size then throws.
						Size size = bm.Size;
					}
				}
				else
					return false;
			}
			catch (Exception)
			{
				return false;
			}
			return true;
		}

		public static ContentAlignment horizontal_to_content(HorizontalAlignment a_align)
		{
			switch(a_align)
			{
				case HorizontalAlignment.Left:
					return ContentAlignment.TopLeft;
				case HorizontalAlignment.Center:
					return ContentAlignment.TopCenter;
				case HorizontalAlignment.Right:
					return ContentAlignment.TopRight;
			}

			// Values outside the three alignments fall back to top-left.
			return ContentAlignment.TopLeft;
		}
		public static StringAlignment horizontal_to_string(HorizontalAlignment a_align)
		{
			switch(a_align)
			{
				case HorizontalAlignment.Left:
					return StringAlignment.Near;
				case HorizontalAlignment.Center:
					return StringAlignment.Center;
				case HorizontalAlignment.Right:
					return StringAlignment.Far;
			}

			return StringAlignment.Near;
		}
		

	}

	public class util_image
	{
		/// <summary>
		/// Different image utility
		/// </summary>
		public util_image()
		{
		}
		#region SaveJPGWithCompressionSetting
		static private ImageCodecInfo GetEncoderInfo(String mimeType)
		{
			int j;
			ImageCodecInfo[] encoders;
			encoders = ImageCodecInfo.GetImageEncoders();
			// Returns null when no encoder has this MIME type.
			for(j = 0; j < encoders.Length; ++j)
			{
				if(encoders[j].MimeType == mimeType)
					return encoders[j];
			}
			return null;
		}
		static public void SaveJPGWithCompressionSetting(System.Drawing.Image image, string szFileName, long lCompression)
		{
			EncoderParameters eps = new EncoderParameters(1);
			// Quality is the JPEG quality level, with 0 lowest and 100 highest.
			eps.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, lCompression);
			ImageCodecInfo ici = GetEncoderInfo("image/jpeg");
			System.IO.FileStream fs = System.IO.File.Create(szFileName);
			try { image.Save(fs, ici, eps); }
			finally { fs.Close(); }
		}
		#endregion SaveJPGWithCompressionSetting

		#region Save PNG
		static public void SavePNG(System.Drawing.Image image, string szFileName)
		{
			System.IO.FileStream fs = System.IO.File.Create(szFileName);
			try { image.Save(fs, ImageFormat.Png); }
			finally { fs.Close(); }
		}
		#endregion Save PNG


		#region Applying Copyright
		/// <summary>
		/// This method puts a copyright text on an image.  The GDI+ Graphics class
		/// is used as the rendering method: the text is drawn four times with small
		/// offsets in semi-transparent white as an outline, then once on top in
		/// semi-transparent dark blue.
		/// </summary>
		static public void apply_copyright(Graphics g, string a_copyright, int a_x0, int a_y0, int a_font_size) 
		{
			// Create Color
			Color clr = Color.FromArgb(127,255,255,255);
			// Create Brush from Color
			Brush brush = new SolidBrush(clr);
			// Create font Style
			FontStyle drawFontStyle = FontStyle.Bold ;
			// Create Font from Style.
			Font drawFont = new Font("Arial", a_font_size, drawFontStyle );

			// The four diagonal one-pixel offsets draw a light halo, so the text stays readable on
			// dark and light backgrounds.
			g.DrawString(a_copyright,drawFont,brush,new PointF(a_x0-1,a_y0-1));
			g.DrawString(a_copyright,drawFont,brush,new PointF(a_x0-1,a_y0+1));
			g.DrawString(a_copyright,drawFont,brush,new PointF(a_x0+1,a_y0-1));
			g.DrawString(a_copyright,drawFont,brush,new PointF(a_x0+1,a_y0+1));
			brush.Dispose();
			drawFont.Dispose();
			
			//draw the main text on top
			clr = Color.FromArgb(127,0,0,127);
			// The main text is drawn last, so it sits over the halo.
			brush = new SolidBrush(clr);
			drawFont = new Font("Arial", a_font_size, drawFontStyle );
			g.DrawString(a_copyright,drawFont,brush,new PointF(a_x0,a_y0));
			brush.Dispose();
			drawFont.Dispose();
		} 

		#endregion Applying Copyright


	}
}
