using System;
using System.Drawing;
using System.Windows.Forms;

namespace fenberia
{
	/// <summary>
	/// Names the product; the designer and the viewer show it.
	/// </summary>
	public class AboutForm : Form
	{
		public AboutForm()
		{
			Text = "About Gartalia Form";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			ClientSize = new Size(320, 100);
			Dialogs.add_label(this, "Gartalia Form\nDesign form layouts over scanned images, fill them from CSV records and print them.", new Rectangle(8, 10, 300, 50));
			AcceptButton = Dialogs.add_button(this, "OK", DialogResult.OK, 235, 65);
		}
	}
}
