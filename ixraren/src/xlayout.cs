using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using System.Drawing.Printing;
using System.Collections;

namespace ixraren
{
	/// <summary>
	/// One form page: the background image, the items over it, and the print settings.
	/// </summary>
	[Serializable]
	public class xlayout: ICloneable
	{
		public int bm_x = 0;
		public int bm_y = 0;
		public ArrayList xitems = new ArrayList ();
		public string xname = ""; 
		/// <summary>
		/// Margins are in hundredths of an inch, so 100 is one inch on each side.
		/// </summary>
		public Margins margins = new Margins (100, 100, 100, 100);
		public bool fit = true;
		public Font default_font = new Font ("Arial", 10);
		public bool HasBackground = false;
		public int scale = 100;
		public string path = "";
		public Bitmap bmorig = null;
		public Bitmap ZoomedImage = null;
		public PageSettings PageSetup = new PageSettings ();
		public PrinterSettings PrinterConfig = new PrinterSettings ();
		public PrintDocument PrintDoc = new PrintDocument ();
		public bool m_print_bg = true;
		/// <summary>
		/// The print document shares these settings objects, so later changes to PageSetup or
		/// PrinterConfig reach PrintDoc.
		/// </summary>
		public xlayout ()
		{
			PrintDoc.PrinterSettings = PrinterConfig;
			PrintDoc.DefaultPageSettings = PageSetup;
		}

		/// <summary>
		/// Loads path/xname.img only when HasBackground is set; on any failure both bitmaps are
		/// cleared and false is returned.
		/// </summary>
		public bool load_image (Panel img_panel)
		{
		    if (HasBackground == false) return false;
		    try
			{
				if (System.IO.File.Exists (path + "/" + xname + ".img"))
				{
					// A bitmap reads from its stream as long as it lives: it gets one of its own, and
					// the file is not held open.
					System.IO.MemoryStream fs = new System.IO.MemoryStream (System.IO.File.ReadAllBytes (path + "/" + xname + ".img"));
					ZoomedImage = bmorig = new Bitmap (fs); 
					Graphics g = img_panel.CreateGraphics ();
					// Matching the screen DPI makes the image draw at its pixel size instead of
					// its stored resolution.
					bmorig.SetResolution (g.DpiX, g.DpiY);
					ZoomedImage.SetResolution (g.DpiX, g.DpiY);
					g.Dispose ();
				}
				else
				{
					ZoomedImage = bmorig = null;
					return false;
			    }
				zoom (img_panel);
		    }
		    catch (Exception)
			{
				ZoomedImage = bmorig = null;
				return false;
		    }
		    return true;
		}
		/// <summary>
		/// At zoom 20 the original bitmap is reused; otherwise a scaled copy is made, e.g. 1000x800
		/// at zoom 30 gives 1500x1200.
		/// </summary>
		public void zoom (Panel img_panel)
		{
		    if (Utils.CurrentOptions.zoom != 20)
			{
				bm_x = bmorig.Width * Utils.CurrentOptions.zoom / 20;
				bm_y = bmorig.Height * Utils.CurrentOptions.zoom / 20;
				ZoomedImage = new Bitmap (bm_x, bm_y, PixelFormat.Format32bppArgb);
				Graphics g = Graphics.FromImage (ZoomedImage);
				g.Clear (Color.White);
				Rectangle dr = new Rectangle (0, 0, bm_x, bm_y);
				g.DrawImage (bmorig, dr);
				g.Dispose ();
		    }
			else
			{
				bm_x = bmorig.Width;
				bm_y = bmorig.Height;
				ZoomedImage = bmorig;
		    }
		    Size sz = new Size (bm_x, bm_y);
            img_panel.AutoScrollMinSize = sz;
		    // Scrolling back to the origin keeps the view valid after the scroll area changes
		    // size.
		    img_panel.AutoScrollPosition = new Point (0, 0);
		}
		public void pd_PrintPage (object sender, PrintPageEventArgs e)
		{
		    Graphics g = e.Graphics;
		    // Under Mono a printer's Graphics places text in points and shapes in hundredths of an
		    // inch: as points scaled by 0.72 both are in hundredths of an inch, as on Windows. The
		    // scale is set, not added, and a preview page is in hundredths of an inch already.
		    if (Path.DirectorySeparatorChar == '/' && !PrintDoc.PrintController.IsPreview)
			{
				g.PageUnit = GraphicsUnit.Point;
				g.Transform = new System.Drawing.Drawing2D.Matrix (0.72f, 0, 0, 0.72f, 0, 0);
			}
		    // The background is drawn only when an image is loaded, enabled for the layout and
		    // chosen for printing.
		    if (bmorig != null && this.HasBackground && this.PrintBackground)
			{
				Rectangle dr = new Rectangle (
					margins.Left,
					margins.Top,
					bmorig.Width * scale / 100,
					bmorig.Height * scale / 100);
				g.DrawImage (bmorig, dr);
			}
			else
			{
				g.Clear (Color.White);
		    }
		    foreach (iitem itx in xitems)
			{
				itx.print (g);
		    }
		}
		/// <summary>
		/// With fit on, picks the scale in percent so the image fills the printable width or
		/// height, whichever limits first.
		/// </summary>
		public void calc_scale ()
		{
		    if (this.fit)
			{
				int page_x = PageSetup.PaperSize.Width - (margins.Left + margins.Right);
				int page_y = PageSetup.PaperSize.Height - (margins.Top + margins.Bottom);
				// Aspect ratios are compared as integers times 100 to stay in integer arithmetic.
				if (bmorig.Width * 100 / bmorig.Height > page_x * 100 / page_y)
				{
					this.scale = 100 * page_x / bmorig.Width;
				}
				else
				{
					this.scale = 100 * page_y / bmorig.Height;
				}
			}
		}
		#region iitem
		/// <summary>
		/// Items, margins and fonts are copied, but both bitmaps and the print document, with the
		/// page and printer settings it prints by, are shared with the original.
		/// </summary>
		public virtual object Clone ()
		{
			xlayout it = new xlayout ();

			it.xitems = new ArrayList ();
			foreach (iitem itx in xitems) it.xitems.Add (itx.Clone ());
			it.xname = (string)xname.Clone ();
			it.margins = (Margins)margins.Clone ();
			it.fit = fit;
			it.default_font = (Font)default_font.Clone ();
			it.HasBackground = HasBackground;
			it.scale = scale;
			it.path = (string)path.Clone ();
			it.bmorig = bmorig;
			it.ZoomedImage = ZoomedImage;
			it.bm_x = bm_x;
			it.bm_y = bm_y;
			it.PageSetup = PageSetup;
			it.PrinterConfig = PrinterConfig;
			it.PrintDoc = PrintDoc;
			it.m_print_bg = m_print_bg;
			return it;
		}
		#endregion

		#region General Properties
		/// <summary>
		/// Get/Set the name of this layout
		/// </summary>
		[System.ComponentModel.ReadOnly(true)]
		public string LayoutName
		{
			get { return this.xname; }
			set { this.xname = value; }
		}
		/// <summary>
		/// Get/Set the size of the page margins
		/// </summary>
		public Margins PrintMargins
		{
			get { return this.margins; }
			set { this.margins = value; }
		}
		/// <summary>
		/// Indicates if the layout ars is forced into the printable area of the page
		/// </summary>
		[System.ComponentModel.DefaultValue(true)]
		public bool FitToPage
		{
			get { return this.fit; }
			set { this.fit = value; }
		}
		public Font DefaultFont
		{
			get { return this.default_font; }
			set { this.default_font = value; }
		}
		/// <summary>
		/// Indicates if Background should be printed together with the form or not.
		/// </summary>
		[System.ComponentModel.DefaultValue(true),
		System.ComponentModel.Description("Print Background Image together with form fields")]
		public bool PrintBackground
		{
			get { return this.m_print_bg; }
			set { m_print_bg = value; }
		}
		#endregion
	}
	
}
