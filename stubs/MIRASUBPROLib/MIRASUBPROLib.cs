// Stand-in for MIRASUBPROLib, the layout library that cannot be had: the members that the
// suite calls, written from their callers. The licence check always refuses; PDF export
// hands the writing to PDFsharp.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using PdfSharp.Drawing;
using PdfSharp.Fonts;
using PdfSharp.Pdf;

namespace MIRASUBPROLib
{
	// a rectangle passed in and out as an object: x, y, Width, Height
	public interface VRECTPro
	{
		int x { get; set; }
		int y { get; set; }
		int Width { get; set; }
		int Height { get; set; }
		void Set(int a_x, int a_y, int a_width, int a_height);
	}

	public class VRECTProClass : VRECTPro
	{
		public int x { get; set; }
		public int y { get; set; }
		public int Width { get; set; }
		public int Height { get; set; }
		public void Set(int a_x, int a_y, int a_width, int a_height) { x = a_x; y = a_y; Width = a_width; Height = a_height; }
	}

	public interface SubLibPro
	{
		int d { get; set; }
		int IsValid();
		int SetLicense(string a_first_name, string a_last_name, string a_code);
		void draw(object a_rect, int a_zoom, object a_pos);
		void print(int x0, int y0, object a_rect, int a_scale, object a_pos);
		int check(int x, int y, object a_rect);
		int scale(int paper_w, int paper_h, object a_margins, int w, int h);
		void Start(string a_jpeg, int w, int h);
		void AddField(int x, int y, int w, int h, string a_text, string a_font, int a_size, int a_style, int a_align, uint a_color);
		void Save(string a_path);
	}

	public class SubLibProClass : SubLibPro
	{
		// No key file ships and none is made: IsValid answers -1 ("Invalid or missing key file")
		// unless a test's own call sets the answer here.
		static int valid_answer = -1;
		public static void set_answer_for_test(int a_answer) { valid_answer = a_answer; }

		// the half size of a handle, the hit tolerance
		public int d { get; set; }

		PdfDocument doc;
		XGraphics gfx;
		double page_h;

		public int IsValid() { return valid_answer; }

		// every code is refused
		public int SetLicense(string a_first_name, string a_last_name, string a_code) { return 0; }

		// corners at zoom percent: x, y, right edge in Width, bottom edge in Height
		public void draw(object a_rect, int a_zoom, object a_pos)
		{
			VRECTPro r = (VRECTPro)a_rect;
			((VRECTPro)a_pos).Set(r.x * a_zoom / 100, r.y * a_zoom / 100, (r.x + r.Width) * a_zoom / 100, (r.y + r.Height) * a_zoom / 100);
		}

		// page rectangle: origin plus the scaled position, and the scaled size
		public void print(int x0, int y0, object a_rect, int a_scale, object a_pos)
		{
			VRECTPro r = (VRECTPro)a_rect;
			((VRECTPro)a_pos).Set(x0 + r.x * a_scale / 100, y0 + r.y * a_scale / 100, r.Width * a_scale / 100, r.Height * a_scale / 100);
		}

		// 0 inside, 1..4 nw ne sw se corners, 5..8 west north east south edges, -1 a miss
		public int check(int x, int y, object a_rect)
		{
			VRECTPro r = (VRECTPro)a_rect;
			bool w = Math.Abs(x - r.x) <= d, e = Math.Abs(x - (r.x + r.Width)) <= d;
			bool n = Math.Abs(y - r.y) <= d, s = Math.Abs(y - (r.y + r.Height)) <= d;
			bool in_x = x >= r.x - d && x <= r.x + r.Width + d, in_y = y >= r.y - d && y <= r.y + r.Height + d;
			if (w && n) return 1;
			if (e && n) return 2;
			if (w && s) return 3;
			if (e && s) return 4;
			if (w && in_y) return 5;
			if (n && in_x) return 6;
			if (e && in_y) return 7;
			if (s && in_x) return 8;
			if (in_x && in_y) return 0;
			return -1;
		}

		// the largest percent at which a w x h block fits the paper within the margins
		// (margins as x left, y top, Width right, Height bottom)
		public int scale(int paper_w, int paper_h, object a_margins, int w, int h)
		{
			VRECTPro m = (VRECTPro)a_margins;
			return Math.Min((paper_w - m.x - m.Width) * 100 / w, (paper_h - m.y - m.Height) * 100 / h);
		}

		// a w x h page with the JPEG as its background
		public void Start(string a_jpeg, int w, int h)
		{
			if (GlobalFontSettings.FontResolver == null) GlobalFontSettings.FontResolver = new system_fonts();
			doc = new PdfDocument();
			PdfPage page = doc.AddPage();
			page.Width = XUnit.FromPoint(w);
			page.Height = XUnit.FromPoint(h);
			page_h = h;
			gfx = XGraphics.FromPdfPage(page);
			using (XImage img = XImage.FromFile(a_jpeg)) gfx.DrawImage(img, 0, 0, w, h);
		}

		// a field's text in its box; y is measured from the bottom of the page, style bit 1 bold
		// and 2 italic, alignment 1 left, 2 center, 3 right
		public void AddField(int x, int y, int w, int h, string a_text, string a_font, int a_size, int a_style, int a_align, uint a_color)
		{
			// a page unit is a picture pixel: a point is 96/72 of them, as for the labels drawn
			// into the picture at the screen's 96 pixels an inch
			XFont font = new XFont(a_font, a_size * 96.0 / 72, (XFontStyleEx)(a_style & 3));
			XStringFormat sf = new XStringFormat();
			sf.Alignment = a_align == 2 ? XStringAlignment.Center : a_align == 3 ? XStringAlignment.Far : XStringAlignment.Near;
			sf.LineAlignment = XLineAlignment.Near;
			XRect box = new XRect(x, page_h - y - h, w, h);
			gfx.DrawString(a_text ?? "", font, new XSolidBrush(XColor.FromArgb((int)a_color)), box, sf);
		}

		public void Save(string a_path)
		{
			gfx.Dispose();
			doc.Save(a_path);
		}

		// PDFsharp finds no font by itself here: fontconfig names the file of each face
		class system_fonts : IFontResolver
		{
			Dictionary<string, string> files = new Dictionary<string, string>();

			public FontResolverInfo ResolveTypeface(string familyName, bool isBold, bool isItalic)
			{
				string pattern = familyName + (isBold ? ":bold" : "") + (isItalic ? ":italic" : "");
				if (!files.ContainsKey(pattern))
				{
					ProcessStartInfo si = new ProcessStartInfo("fc-match", "-f %{file} \"" + pattern + "\"");
					si.UseShellExecute = false;
					si.RedirectStandardOutput = true;
					using (Process p = Process.Start(si))
					{
						files[pattern] = p.StandardOutput.ReadToEnd().Trim();
						p.WaitForExit();
					}
				}
				return new FontResolverInfo(pattern);
			}

			public byte[] GetFont(string faceName) { return File.ReadAllBytes(files[faceName]); }
		}
	}
}
