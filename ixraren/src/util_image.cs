/*
 * Saves images as JPEG at a chosen quality, and stamps a text mark onto a Graphics. The save looks
 * up the JPEG encoder among the installed GDI+ encoders and passes it a single Quality parameter.
 * The mark is drawn as a half-transparent light outline with darker text on top.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;



namespace ixraren
{
	public class util_image
	{
		public util_image ()
		{
		}
		/// <summary>
		/// Returns the first installed encoder whose MIME type matches the argument exactly, or
		/// null when none matches.
		/// </summary>
		private static ImageCodecInfo GetEncoderInfo(String mimeType)
		{
			int j=0;
			ImageCodecInfo[] encoders;
			encoders = ImageCodecInfo.GetImageEncoders();
			for (j = 0; j < encoders.Length; ++j)
			{
				if (encoders[j].MimeType == mimeType)
				{
					return encoders[j];
				}
			}
			return null;
		}
		public static void SaveJPGWithCompressionSetting(Image image, string szFileName, long lCompression)
		{
			System.Drawing.Imaging.EncoderParameters eps = new System.Drawing.Imaging.EncoderParameters(1);
			// lCompression is passed as the JPEG Quality value, which GDI+ reads on a 0 to 100
			// scale where higher means better quality and a larger file.
			eps.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, lCompression);
			ImageCodecInfo ici = GetEncoderInfo("image/jpeg");
			// File.Create overwrites any existing file, and the finally closes the stream even
			// when Save throws.
			System.IO.FileStream fs = System.IO.File.Create(szFileName);
			try { image.Save(fs, ici, eps); }
			finally { fs.Close(); }
		}
		public static void apply_copyright(Graphics g, string a_copyright, int a_x0, int a_y0, int a_font_size)
		{
			Color clr = Color.FromArgb(127, 255, 255, 255);
			Brush brush = new SolidBrush(clr);
			FontStyle drawFontStyle = FontStyle.Bold;
			Font drawFont = new Font("Arial", a_font_size, drawFontStyle);
			// Four white copies are drawn one pixel off diagonally to form an outline; for a_x0=10
			// and a_y0=20 they land at (9,19), (9,21), (11,19) and (11,21).
			g.DrawString(a_copyright, drawFont, brush, new PointF(a_x0 - 1, a_y0 - 1));
			g.DrawString(a_copyright, drawFont, brush, new PointF(a_x0 - 1, a_y0 + 1));
			g.DrawString(a_copyright, drawFont, brush, new PointF(a_x0 + 1, a_y0 - 1));
			g.DrawString(a_copyright, drawFont, brush, new PointF(a_x0 + 1, a_y0 + 1));
			brush.Dispose();
			drawFont.Dispose();
	
            // The dark blue copy is drawn last, at the exact position, so it lies on top of the
            // outline.
            clr = Color.FromArgb(127, 0, 0, 127);
			brush = new SolidBrush(clr);
			drawFont = new Font("Arial", a_font_size, drawFontStyle);
			g.DrawString(a_copyright, drawFont, brush, new PointF(a_x0, a_y0));
			brush.Dispose();
			drawFont.Dispose();
		}
	}
}
