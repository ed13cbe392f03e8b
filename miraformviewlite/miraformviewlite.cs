using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using ixraren;

namespace miraformviewlite
{
	/// <summary>
	/// The lite viewer: shows a layout's picture and fields, and prints what was typed into them.
	/// Started with "path" "name", else on layout/layout beside it.
	/// </summary>
	public class lite_form : Form
	{
		public Panel img_panel = new Panel ();

		public lite_form (string[] args)
		{
			string exepath = Path.GetDirectoryName (Application.ExecutablePath);
			Text = "Gartalia Form Viewer Lite";
			ClientSize = new Size (800, 600);
			img_panel.Dock = DockStyle.Fill;
			img_panel.AutoScroll = true;
			img_panel.BackColor = Color.White;
			img_panel.Paint += new PaintEventHandler (img_panel_Paint);
			Controls.Add (img_panel);

			MenuItem file = new MenuItem ("File");
			file.MenuItems.Add ("Print Preview", delegate { print_preview (); });
			file.MenuItems.Add ("Print", delegate { print (); });
			file.MenuItems.Add ("Exit", delegate { Close (); });
			MenuItem help = new MenuItem ("Help");
			help.MenuItems.Add ("Help", delegate {
				// Mono hands no document to the desktop: xdg-open opens it there
				string h = exepath + "/help/miraformviewerlite.htm";
				if (!File.Exists (h)) Utils.ShowOk ("Cannot find help file " + h);
				else if (Path.DirectorySeparatorChar == '/') System.Diagnostics.Process.Start ("xdg-open", "\"" + h + "\"");
				else System.Diagnostics.Process.Start (h);
			});
			Menu = new MainMenu (new MenuItem[] { file, help });

			xlayout xl = Utils.load_layout (args.Length >= 2 ? args[0] : exepath + "/layout", args.Length >= 2 ? args[1] : "layout");
			xl.PrintDoc.PrintPage += new System.Drawing.Printing.PrintPageEventHandler (xl.pd_PrintPage);
			xl.load_image (img_panel);
			// Under Mono a label shows no text over a picture of 24 bits a pixel, such as a JPEG:
			// the picture is shown from a 32-bit copy, at the resolution that load_image gave it
			if (xl.ZoomedImage != null)
			{
				xl.ZoomedImage = new Bitmap (xl.ZoomedImage);
				xl.ZoomedImage.SetResolution (xl.bmorig.HorizontalResolution, xl.bmorig.VerticalResolution);
			}
			foreach (iitem it in xl.xitems) it.add_to_panel (img_panel);
		}

		private void img_panel_Paint (object sender, PaintEventArgs e)
		{
			if (Utils.CurrentOptions.xl.ZoomedImage != null && Utils.CurrentOptions.xl.HasBackground)
				e.Graphics.DrawImageUnscaled (Utils.CurrentOptions.xl.ZoomedImage, img_panel.AutoScrollPosition.X, img_panel.AutoScrollPosition.Y);
		}

		// what was typed goes into the items before they are printed
		private void form_to_xl ()
		{
			foreach (iitem it in Utils.CurrentOptions.xl.xitems) it.from_form ();
		}

		// as in the viewer, nothing is printed while there is no picture
		public void print_preview ()
		{
			if (Utils.CurrentOptions.xl.bmorig == null) return;
			form_to_xl ();
			PrintPreviewForm pp = new PrintPreviewForm ();
			pp.PreviewControl.Document = Utils.CurrentOptions.xl.PrintDoc;
			pp.ShowDialog ();
		}

		public void print ()
		{
			if (Utils.CurrentOptions.xl.bmorig == null) return;
			form_to_xl ();
			// with Fit to Page on, printed at the scale that the preview shows
			Utils.CurrentOptions.xl.calc_scale ();
			Utils.CurrentOptions.xl.PrintDoc.Print ();
		}

		[STAThread]
		static void Main (string[] args)
		{
			Application.Run (new lite_form (args));
		}
	}
}
