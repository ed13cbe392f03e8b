/*
 * A fixed-size notice dialog with one message and an OK button; that button is also the accept
 * button, so pressing Enter closes the form with DialogResult.OK.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace fenberia
{
	/// <summary>
	/// Says that the trial has ended.
	/// </summary>
	public class ExpiredForm : Form
	{
		public ExpiredForm()
		{
			Text = "Gartalia Form";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			ClientSize = new Size(320, 100);
			Dialogs.add_label(this, "The trial period of Gartalia Form has ended. Please register to go on using it.", new Rectangle(8, 10, 300, 50));
			AcceptButton = Dialogs.add_button(this, "OK", DialogResult.OK, 150, 65);
		}
	}
}
