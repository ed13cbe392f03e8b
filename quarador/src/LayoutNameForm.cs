/*
 * A fixed dialog with one text box for a layout name; its OK and Cancel buttons also answer Enter
 * and Escape.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using fenberia;

namespace quarador
{
	/// <summary>
	/// Asks for the name of a layout; xname is the name given.
	/// </summary>
	public class LayoutNameForm : Form
	{
		public string xname = "";
		public TextBox t_name = new TextBox();

		public LayoutNameForm()
		{
			Text = "Layout Name";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			ClientSize = new Size(260, 75);
			Dialogs.add_label(this, "Name:", new Rectangle(8, 12, 50, 20));
			t_name.Bounds = new Rectangle(60, 10, 192, 20);
			Controls.Add(t_name);
			AcceptButton = Dialogs.add_button(this, "OK", DialogResult.OK, 92, 42);
			CancelButton = Dialogs.add_button(this, "Cancel", DialogResult.Cancel, 177, 42);
			// xname is filled, trimmed, on every close, Cancel included, so callers must check the
			// dialog result.
			Closing += delegate { xname = t_name.Text.Trim(); };
		}
	}
}
