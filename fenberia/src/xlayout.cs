/*
 * Holds one form layout: a list of items drawn over an optional background bitmap, plus margins,
 * tiling, scale and default font and color settings. load_image reads the background, and zoom
 * then builds the on-screen copy and sizes the panel's scroll area. Rotation, alignment, sizing,
 * printing and export all work from bmorig, so most of them need an image to be loaded first.
 * Printing goes through pd_PrintPage or pd_PrintMultiPage, which call print once per tile at the
 * scale that calc_scale sets; the multi-page handler first fills field items from a row of Data,
 * counting rows in print_page across pages. Clone copies the settings and items but shares the
 * image, print objects and lib with the copy.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.Diagnostics;
using MIRASUBPROLib;

namespace fenberia
{
	[Serializable]
	public class xlayout: ICloneable
	{
		/// <summary>
		/// Every element is cast to iitem when read; items whose get_xtype is 1 or 2 are further
		/// cast to xlabel, and type 2 to xfield, so only objects of those classes may be stored
		/// here.
		/// </summary>
		public ArrayList xitems = new ArrayList();
		[Description("Layout Name"),ReadOnly(true)]
			public string LayoutName
		{
			get { return xname;}
			set { xname = value;}
		}


		/// <summary>
		/// Becomes part of the image file name: load_image reads path + "/" + xname + ".img" (just
		/// path + ".img" when empty), and save_image writes Utils.datapath + "/" + xname + ".img".
		/// </summary>
		public string xname="";
		[Description("Print margins, 100 = 1 inch")]
			public System.Drawing.Printing.Margins PrintMargins
		{
			get {return margins;}
			set {margins = value;}
		}
		/// <summary>
		/// print offsets each tile by Left and Top, and calc_scale passes all four sides on to
		/// lib.scale.
		/// </summary>
		public Margins margins = new Margins(100,100,100,100);
		[DefaultValue(true),Description("This property specify how the page will be scaled before printing")]
		public bool FitToPage
		{
			set {fit = value;}
			get {return fit;}
		}			
		/// <summary>
		/// When false, calc_scale leaves scale as it is.
		/// </summary>
		public bool fit=true;	

		/// <summary>
		/// The number of copies across a page; a value of zero or less draws nothing. In
		/// pd_PrintMultiPage each copy takes its own data row.
		/// </summary>
		[DefaultValue(1),Description("Tile the form on a page horizontally when printing")]
			public int TileX
		{
			set {repeat_x = value;}
				get {return repeat_x;}
		}			
		[DefaultValue(1),Description("Tile the form on a page vertically when printing")]
			public int TileY
		{
			set {repeat_y = value;}
				get {return repeat_y;}
		}			
		[Description("Default Color for new items. Color of all selected items will be changed.")]
			public Color DefaultColor
		{
			// Only selected items of type 1 or 2 change. The color is rebuilt from its ARGB value,
			// so items get a plain ARGB color rather than a named or system one.
			set
			{
				default_color = value;
				foreach(iitem xi in xitems)
				{
					if (xi.IsSelected)
					{
						if (xi.get_xtype()==1 || xi.get_xtype() == 2) 
							((xlabel) xi).color = Color.FromArgb(default_color.ToArgb());
					}
				}
			}
			get {return default_color;}
		}			


		public Font default_font = new Font("Arial",10);
		
		[Description("Default Font for new items. Font of all selected items will be changed.")]
			public Font DefaultFont
		{
			// Each selected label gets its own clone, so items never share the Font object held
			// here.
			set 
			{
				default_font = value;
				foreach(iitem xi in xitems)
				{
					if (xi.IsSelected)
					{
						if (xi.get_xtype()==1 || xi.get_xtype() == 2) 
							((xlabel) xi).font = (Font) default_font.Clone();
					}
				}
			}
			get {return default_font;}
		}			
		public Color default_color = Color.Black;
		[DefaultValue(true),Description("Print Background Image together with form fields")]
		public bool  PrintBackground
		{
			set {m_print_bg = value;}
			get {return m_print_bg;}
		}			

		/// <summary>
		/// Gates loading, saving and printing of the background image.
		/// </summary>
		public bool HasBackground=false;
		/// <summary>
		/// Print size as a percentage of the image: a 800-pixel-wide image at scale 50 prints 400
		/// units wide.
		/// </summary>
		public int scale=100;
		public bool m_print_bg=true;
		public string path="";
		/// <summary>
		/// The loaded background at full size. ZoomedImage is the display copy, and it is the same
		/// object whenever ZoomPercent is 100.
		/// </summary>
		public Bitmap bmorig=null;
		public Bitmap ZoomedImage=null;
		public PageSettings PageSetup = new PageSettings();
		public PrinterSettings PrinterConfig = new PrinterSettings();
		public PrintDocument PrintDoc = new PrintDocument();

		public int repeat_x =1;
		public int repeat_y = 1;

		public SubLibPro lib;
		/// <summary>
		/// Running row counter for pd_PrintMultiPage; a negative value makes the next page restart
		/// at PrinterConfig.FromPage.
		/// </summary>
		public int print_page;
		/// <summary>
		/// Added to print_page to give the row index in Data.
		/// </summary>
		public int print_diff;
		public System.Data.DataTable Data;
		public int ZoomedWidth;
		public int ZoomedHeight;
		/// <summary>
		/// Holds the result of lib.IsValid, and register sets it to 1.
		/// </summary>
		public int status;
		public int ZoomPercent=100; 
		public xlayout()
		{
			// The document is bound to the same PrinterConfig and PageSetup objects, so editing
			// them changes what PrintDoc prints with.
			PrintDoc.PrinterSettings = PrinterConfig;
			PrintDoc.DefaultPageSettings = PageSetup;
			lib = new SubLibProClass();
			status = lib.IsValid();
			// A result of -1 only shows a message; construction continues either way.
			if (status == -1) Utils.ShowOk("Invalid or missing key file. Please re-install the Gartalia Form");
			lib.d = 3;
		}
		public bool load_image(System.Windows.Forms.Panel img_panel)
		{
			// Returns false without touching the images when the layout has no background.
			if (!HasBackground) return false;
			try
			{
				string ifile = path;
				
				if (xname != "")
					ifile += "/"+xname;
				ifile+=".img";
				
				// When the file is missing, zoom still runs on whatever bmorig already holds; if
				// that is null, the exception lands in the catch below, which clears both images
				// and returns false.
				if (File.Exists(ifile))
				{
					// A bitmap reads from its stream as long as it lives: it gets one of its own,
					// and the file is not held open.
					MemoryStream fs = new MemoryStream(File.ReadAllBytes(ifile));
					ZoomedImage = bmorig = new System.Drawing.Bitmap(fs);
					// Under Mono a picture of 24 bits a pixel (a JPEG) aborts RotateFlip once drawn
					// and hides a label's text: a 32-bit copy is kept instead.
					if (Path.DirectorySeparatorChar == '/' && bmorig.PixelFormat == PixelFormat.Format24bppRgb) ZoomedImage = bmorig = new Bitmap(bmorig);
					System.Drawing.Graphics g = img_panel.CreateGraphics();
					
					// Both bitmaps get the panel's DPI, so their resolution matches the screen
					// they are shown on.
					bmorig.SetResolution(g.DpiX,g.DpiY);
					ZoomedImage.SetResolution(g.DpiX,g.DpiY);
					g.Dispose();
				}
				zoom(img_panel);
			}
			catch(Exception)
			{
				ZoomedImage = bmorig = null;
				return false;
			}
			return true;
		}
		public bool save_image()
		{
			if (!HasBackground) return false;
			if (bmorig == null) return false;				
			// Writes under Utils.datapath rather than path, so a layout read from another folder
			// is saved into the data folder.
			string ifile = Utils.datapath+"/"+xname+".img";
			
			try
			{				
				// Palette images go out as PNG, which keeps their palette without loss; every
				// other format becomes JPEG at quality 90. The ".img" extension is the same either
				// way.
				if ((bmorig.PixelFormat== PixelFormat.Format1bppIndexed) ||
					(bmorig.PixelFormat == PixelFormat.Format4bppIndexed) ||
					(bmorig.PixelFormat == PixelFormat.Format8bppIndexed) ||
					(bmorig.PixelFormat == PixelFormat.Indexed))
					util_image.SavePNG(bmorig,ifile);
				else util_image.SaveJPGWithCompressionSetting(bmorig,ifile,90);
			}
			catch(Exception)
			{
				// Any failure while encoding or writing reports false.
				return false;
			}
			return true;
		}
		public void zoom(System.Windows.Forms.Panel img_panel)
		{
			// For example, ZoomPercent 50 on a 1000×800 image gives a 500×400 32-bit copy drawn
			// over white.
			if (ZoomPercent != 100)
			{
				ZoomedWidth = bmorig.Width * ZoomPercent /100;
				ZoomedHeight = bmorig.Height * ZoomPercent /100;
				ZoomedImage = new Bitmap(ZoomedWidth,ZoomedHeight,PixelFormat.Format32bppArgb);
				Graphics g = Graphics.FromImage(ZoomedImage);
				g.Clear(Color.White);
				Rectangle dest = new Rectangle(0,0,ZoomedWidth,ZoomedHeight);
				g.DrawImage(bmorig,dest);
				g.Dispose();
			}
			else
			{
				ZoomedWidth = bmorig.Width;
				ZoomedHeight = bmorig.Height;
				// At 100 percent no copy is made, so drawing on ZoomedImage also changes bmorig.
				ZoomedImage = bmorig;				
			}
			System.Drawing.Size img_size = new Size(ZoomedWidth,ZoomedHeight);
			// Sizes the scroll area to the zoomed image and scrolls back to the top-left corner.
			img_panel.AutoScrollMinSize = img_size;
			img_panel.AutoScrollPosition = new System.Drawing.Point(0,0);
		}
		public void pd_PrintMultiPage(object sender, PrintPageEventArgs e)
		{
			e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
			mono_printer_units(e.Graphics);
			// Tiles fill left to right, then top to bottom, one data row each. Trace with two
			// tiles a page, FromPage 0, ToPage 3 and print_diff 0: page one prints rows 0 and 1
			// and ends with print_page 2, so HasMorePages is true; page two prints rows 2 and 3,
			// print_page reaches 4 and the loop returns with no more pages.
			if (print_page <0) print_page = PrinterConfig.FromPage;
			int xsize = bmorig.Width * scale / 100;
			int ysize = bmorig.Height * scale / 100;
			for (int j=0;j<repeat_y;j++)
			{
				for (int i=0;i<repeat_x;i++)
				{
					int rid = print_page+print_diff;
					// A row outside Data leaves the fields with the text of the previous row.
					FillFieldsFromRow(rid);
					print(e.Graphics,margins.Left+i*xsize,margins.Top+j*ysize,xsize,ysize);
					print_page++;
					// The mid-page stop only applies when ToPage is above 1; otherwise the whole
					// page of tiles prints and only the check below decides on more pages.
					if (PrinterConfig.ToPage > 1)
					{
						if (print_page > PrinterConfig.ToPage)
						{
							e.HasMorePages = print_page <=PrinterConfig.ToPage;
							return;							
						}
					}
				}
			}
			e.HasMorePages = print_page <= PrinterConfig.ToPage;
		}
		/// <summary>
		/// Under Mono a printer's Graphics places text in points and shapes in hundredths of an
		/// inch: as points scaled by 0.72 both are in hundredths of an inch, the unit that a
		/// printer has on Windows. Mono hands one Graphics to every page, so the scale is set
		/// anew, not added. A preview page is already in hundredths of an inch.
		/// </summary>
		void mono_printer_units(Graphics g)
		{
			// A backslash separator marks Windows.
			if (Path.DirectorySeparatorChar == '\\' || PrintDoc.PrintController.IsPreview) return;
			g.PageUnit = GraphicsUnit.Point;
			g.Transform = new Matrix(0.72f, 0, 0, 0.72f, 0, 0);
		}
		public void FillFieldsFromRow(int id)
		{
			// Requires Data to be set; ids outside the row range leave every field untouched.
			if (id >= 0 && id < Data.Rows.Count)
			{
				foreach(iitem xi in xitems)
				{
					if (xi.get_xtype() == 2)
					{
						xfield ff = (xfield) xi;
						// xorder picks the column, and a column number out of range gives empty
						// text.
						if (ff.xorder>=0 && ff.xorder < Data.Columns.Count)
							ff.text = Data.Rows[id][ff.xorder].ToString();
						else ff.text="";
					}
				}
			}
		}
		/// <summary>
		/// Prints every tile with the fields' current text and never sets HasMorePages, so the job
		/// is a single page.
		/// </summary>
		public void pd_PrintPage(object sender, PrintPageEventArgs e)
		{
			e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
			mono_printer_units(e.Graphics);
			int xsize = bmorig.Width * scale / 100;
			int ysize = bmorig.Height * scale / 100;
			for (int j=0;j<repeat_y;j++)
			{
				for (int i=0;i<repeat_x;i++)
					print(e.Graphics,margins.Left+i*xsize,margins.Top+j*ysize,xsize,ysize);
			}
		}

		public void print(Graphics g,int x0, int y0, int xsize, int ysize)
		{
			// The background is stretched to fill the tile; without it, the tile is blanked in
			// white so items print on a clean area.
			if ((bmorig != null)&&(HasBackground)&&(PrintBackground))
			{
				Rectangle dest = new Rectangle(x0,y0,xsize,ysize);
				g.DrawImage( bmorig,dest);
			}
			else
			{
				g.FillRectangle(Brushes.White,x0,y0,xsize,ysize);
			}
		
			// Items print in list order, so later items land on top of earlier ones.
			foreach(object o in xitems)
			{
				iitem xi = (iitem) o;
				xi.print(g,x0,y0,scale);
			}		
		}
		public void rotate_cw(Panel img_panel)
		{
			if (bmorig != null)
			{
				// The size before rotation is kept because each item maps its rectangle from the
				// old width and height.
				int old_width = bmorig.Width;
				int old_height = bmorig.Height;
				bmorig.RotateFlip(RotateFlipType.Rotate90FlipNone);
				foreach(object o in xitems)
				{
					iitem xi = (iitem) o;
					xi.rotate_cw(old_width,old_height);
				}
				// Rebuilds the zoomed copy and the scroll area for the new orientation.
				zoom(img_panel);
			}
		}
		public void rotate_ccw(Panel img_panel)
		{
			if (bmorig != null)
			{
				int old_width = bmorig.Width;
				int old_height = bmorig.Height;
				bmorig.RotateFlip(RotateFlipType.Rotate270FlipNone);
				foreach(object o in xitems)
				{
					iitem xi = (iitem) o;
					xi.rotate_ccw(old_width,old_height);
				}
				zoom(img_panel);
			}
		}
		public void calc_scale()
		{
			if (fit)
			{
				VRECTPro r = new VRECTProClass();
				r.Set(margins.Left,margins.Top,margins.Right,margins.Bottom);	
				// Passes the paper size, the margins and the tiled image size (width × TileX,
				// height × TileY) to lib.scale, and stores the result as the percentage the print
				// handlers apply.
				scale = lib.scale(PageSetup.PaperSize.Width,PageSetup.PaperSize.Height,r,bmorig.Width*repeat_x,bmorig.Height*repeat_y);
			}
		}
		public void save_csv(string fn_out)
		{
			// An empty name writes nothing.
			if (fn_out !="")
			{				
				string s="";
				foreach(object o in xitems)
				{
					iitem xi = (iitem) o;
					s+= xi.to_csv();
				}			
				// Append mode creates the file when it is missing and adds one line per call, made
				// of every item's to_csv output joined together, in the system's default encoding.
				FileStream fs = new FileStream(fn_out,FileMode.Append,FileAccess.Write);
				StreamWriter sw = new StreamWriter(fs,System.Text.Encoding.Default);
				sw.WriteLine(s);
				sw.Close();
				fs.Close();
			}
		}
		public int count_sel()
		{
			int k=0;
			foreach(object o in xitems)
			{
				iitem xi = (iitem) o;
				if (xi.IsSelected) k++;
			}
			return k;
		}

		public int max_xorder()
		{
			// Returns -1 when the layout has no type-2 items.
			int i = -1;
			foreach(object o in xitems)
			{
				iitem xi = (iitem) o;
				if (xi.get_xtype()==2) i = System.Math.Max(i,xi.xorder);
			}
			return i;
		}

	public void unselect_all()
		{
			foreach(iitem xi in xitems)
				xi.IsSelected = false;
		}

		public void AlignRight()
		{
			// Starting at 0, each selected item is then moved by the gap to the rightmost edge:
			// right edges of 120 and 200 move the first item 80 to the right. With nothing
			// selected, nothing moves.
			int x = 0;
			//ищем самый правый выбранный
			foreach(iitem xi in xitems)
			{
				if (xi.IsSelected) x = System.Math.Max(x,xi.rect.Right);
			}

			foreach(iitem xi in xitems)
			{
				if (xi.IsSelected) 
				{
					int dd = x - xi.rect.Right;
					Rectangle rr = xi.rect;
					rr.Offset(dd,0);
					xi.rect = rr;
				}
			}
		}

		public void AlignLeft()
		{
			// Starting at the image width needs a loaded image; the selected items then shift left
			// until they line up with the leftmost X.
			int x = bmorig.Width;

			//ищем самый левый выбранный
			foreach(iitem xi in xitems)
			{
				if (xi.IsSelected) x = System.Math.Min(x,xi.rect.X);
			}

			foreach(iitem xi in xitems)
			{
				if (xi.IsSelected)
				{
					int dd = xi.rect.X - x;
					Rectangle rr = xi.rect;
					rr.Offset(-dd,0);
					xi.rect = rr;
				}
			}			
		}

		public void AlignTop()
		{
			// Starting at the image height needs a loaded image; the selected items then shift up
			// until they line up with the topmost Y.
			int x = bmorig.Height;

			//ищем самый верхний выбранный
			foreach(iitem xi in xitems)
			{
				if (xi.IsSelected) x = System.Math.Min(x,xi.rect.Y);
			}

			foreach(iitem xi in xitems)
			{
				if (xi.IsSelected)
				{
					int dd = xi.rect.Y - x;
					Rectangle rr = xi.rect;
					rr.Offset(0,-dd);
					xi.rect = rr;
				}
			}			
		}
		public void AlignBottom()
		{
			// The selected items shift down until they line up with the lowest bottom edge.
			int x = 0;

			//ищем самый нижний выбранный
			foreach(iitem xi in xitems)
			{
				if (xi.IsSelected) x = System.Math.Max(x,xi.rect.Bottom);
			}

			foreach(iitem xi in xitems)
			{
				if (xi.IsSelected)
				{
					int dd = x - xi.rect.Bottom;
					Rectangle rr = xi.rect;
					rr.Offset(0,dd);
					xi.rect = rr;
				}
			}			
		}

		public void SameWidthMax()
		{
			int x = 0;

			//ищем самый широкий выбранный
			foreach(iitem xi in xitems)
			{
				if (xi.IsSelected) x = System.Math.Max(x,xi.rect.Width);
			}

			foreach(iitem xi in xitems)
			{
				if (xi.IsSelected)
				{
					Rectangle rr = xi.rect;
					rr.Width = x;
					// Clips a widened item to the image: with image width 1000, X 900 and width
					// 150, Right is 1050, so the width drops by 51 to 99 and Right becomes 999.
					if (rr.Right >= bmorig.Width - 1)
						rr.Width  -=  (1 + rr.Right - bmorig.Width);							
					xi.rect = rr;
				}
			}			
		}

		public void SameWidthMin()
		{
			// Starting at the image width caps the result; no clipping is needed because widths
			// only shrink.
			int x = bmorig.Width;
			//ищем самый узкий выбранный
			foreach(iitem xi in xitems)
			{
				if (xi.IsSelected) x = System.Math.Min(x,xi.rect.Width);
			}

			foreach(iitem xi in xitems)
			{
				if (xi.IsSelected)
				{
					Rectangle rr = xi.rect;
					rr.Width = x;
					xi.rect = rr;
				}
			}					
		}


		public void SameHeightMax()
		{
			int x = 0;

			//ищем самый высокий выбранный
			foreach(iitem xi in xitems)
			{
				if (xi.IsSelected) x = System.Math.Max(x,xi.rect.Height);
			}

			foreach(iitem xi in xitems)
			{
				if (xi.IsSelected)
				{
					Rectangle rr = xi.rect;
					rr.Height = x;
					// Clips a taller item to the image height, the same way SameWidthMax clips
					// width.
					if (rr.Bottom >= bmorig.Height - 1)
						rr.Height  -=  (1 + rr.Bottom - bmorig.Height);										
					xi.rect = rr;
				}
				}			
		}

		public void SameHeightMin()
		{
			int x = bmorig.Height;
			//ищем самый низкий выбранный
			foreach(iitem xi in xitems)
			{
				if (xi.IsSelected) x = System.Math.Min(x,xi.rect.Height);
			}

			foreach(iitem xi in xitems)
			{
				if (xi.IsSelected)
				{
					Rectangle rr = xi.rect;
					rr.Height = x;
					xi.rect = rr;
				}
			}					
		}
		public bool register()
		{
			RegisterForm f = new RegisterForm();
			// Shows the dialog again after each rejected code until a code is accepted, the user
			// cancels the dialog, or the user declines to retry.
			for(;;)
			{
				f.ShowDialog();
				if (f.DialogResult == DialogResult.OK)
				{
					int s = lib.SetLicense(f.t_first_name.Text,f.t_last_name.Text,f.t_registration_code.Text);
					if (s > 0)
					{					
						status = 1;
						return true;
					}
					else
					{
						if (!Utils.mb_ok_cancel("Registration code you entered is not valid or you misspelled you first name or last name. Try registration again?"))
							return false;
					}
				}
				else return false;
			}
		}
		public bool expired()
		{
			ExpiredForm f = new ExpiredForm();
			f.ShowDialog();
			// True only when the dialog closes with OK.
			if (f.DialogResult == DialogResult.OK) return true;
			return false;
		}

		public bool ExportToPDF()
		{

			SaveFileDialog dlg = new SaveFileDialog();
			dlg.Title = "Specify output PDF file";
			dlg.Filter = "PDF file (*.pdf)|*.pdf";
			dlg.OverwritePrompt =true;
			if (dlg.ShowDialog() != DialogResult.OK) return false;

			string s = dlg.FileName;

			// Type-1 items are drawn into a copy of the background, saved as a JPEG at quality 80
			// in the working directory, and passed to lib.Start as the page image. The file is
			// deleted after saving.
			string tmp_file = "tmp.jpg";
		
			Bitmap bb = new Bitmap(bmorig);
			Graphics g = Graphics.FromImage(bb);		
			foreach(iitem xi in xitems)
			{
				if (xi.get_xtype()==1) xi.draw(g,100,false);
			}

			g.Dispose();
			util_image.SaveJPGWithCompressionSetting(bb,tmp_file,80);
			bb.Dispose();
			lib.Start(tmp_file,bmorig.Width,bmorig.Height);

			foreach(iitem xi in xitems)
			{
				if (xi.get_xtype()==2)
				{
					xfield xx = (xfield) xi;
					int fs=0;
					if (xx.font.Bold) fs |= 1;
					if (xx.font.Italic) fs |= 2;
					int ta=0;
					switch (xx.TextAlignment) 
					{
						case HorizontalAlignment.Left: ta=1;break;
						case HorizontalAlignment.Center: ta=2;break;
						case HorizontalAlignment.Right: ta=3;break;
					}
					// The field's Y is flipped to measure from the bottom: with image height 1000,
					// a field at Y 100 that is 50 high gets 850. Style bits are 1 for bold and 2
					// for italic, and alignment is 1, 2 or 3 for left, center and right.
					lib.AddField(xx.rect.X,bmorig.Height-(xx.rect.Height + xx.rect.Y),xx.rect.Width,xx.rect.Height,xx.text,xx.font.Name,(int)xx.font.Size,fs,ta,(uint) xx.color.ToArgb());
				}
			}
			lib.Save(s);
			if (File.Exists(tmp_file)) File.Delete(tmp_file);
			// Success is judged only by the output file existing.
			if (!File.Exists(s))
			{
				Utils.ShowOk("PDF File writing failed. Plase contact Gartalia Technical Support at support@vendor.example");
				return false;
			}

			try
			{
				Utils.open_document(s);
			}
			catch(Exception)
			{
				// A failure to open the PDF only shows a message; the export still returns true.
				Utils.ShowOk("Please make sure you have Adobe Acrobat Reader installed");
			}			
			return true;
		}
	public void set_align(HorizontalAlignment align)
		{
			foreach(iitem xi in xitems)
			{
				// Only selected items of type 1 or 2 are changed.
				if (xi.IsSelected)
					if (xi.get_xtype()==1 || xi.get_xtype()==2)
				{
					xlabel xx = (xlabel) xi;
					xx.TextAlignment = align;
				}
			}
		}
		public virtual object Clone()
		{
			// new xlayout() runs the constructor, so a fresh library object is created and checked
			// before being replaced by this layout's lib below.
			xlayout x = new xlayout();
			x.xitems = new ArrayList();
			foreach(iitem xi in xitems)
			{
				// Each item is cloned, so moving or editing items in the copy leaves this layout's
				// items alone.
				x.xitems.Add(xi.Clone());
			}
			x.xname = (string) xname.Clone();
			x.margins = (Margins) margins.Clone();
			x.fit = fit;
			x.default_font = (Font) default_font.Clone();
			x.HasBackground = HasBackground;
			x.scale = scale;
			x.path = (string) path.Clone();
			// The background bitmap, zoomed image, print document with the page and printer
			// settings it prints by, and licence library object are shared with the copy, not
			// duplicated. Rotating either layout's image changes both.
			x.bmorig = bmorig;
			x.ZoomedImage = ZoomedImage;
			x.ZoomedWidth = ZoomedWidth;
			x.ZoomedHeight = ZoomedHeight;
			x.PageSetup = PageSetup;
			x.PrinterConfig = PrinterConfig;
			x.PrintDoc = PrintDoc;
			x.lib = lib;
			x.print_page = print_page;
			// DataTable.Clone copies the columns only, so the copy starts with no rows.
			x.Data = (Data==null)?null:(System.Data.DataTable)Data.Clone();
			x.print_diff = print_diff;
			x.status = status;
			x.m_print_bg = m_print_bg;
			x.repeat_x = repeat_x;
			x.repeat_y = repeat_y;
			x.default_color = Color.FromArgb(default_color.ToArgb());
			return x;
		}
	}
}
