/*
 * A fixed dialog listing the layout names from Utils.get_layout_list in a list box; the chosen
 * name is copied to xname when the dialog closes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using fenberia;

namespace quarador
{
	/// <summary>
	/// Lists the layouts in the layout folder; xname is the chosen one.
	/// </summary>
	public class LoadForm : Form
	{
		public string xname = "";
		public ListBox l_layouts = new ListBox();

		public LoadForm()
		{
			Text = "Load Layout";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			ClientSize = new Size(260, 260);
			l_layouts.Bounds = new Rectangle(8, 8, 244, 210);
			foreach (object o in Utils.get_layout_list()) l_layouts.Items.Add(o);
			// The first name is preselected, so OK without a click picks it; with an empty list
			// xname stays empty.
			if (l_layouts.Items.Count > 0) l_layouts.SelectedIndex = 0;
			Controls.Add(l_layouts);
			AcceptButton = Dialogs.add_button(this, "OK", DialogResult.OK, 92, 226);
			CancelButton = Dialogs.add_button(this, "Cancel", DialogResult.Cancel, 177, 226);
			Closing += delegate {
				if (l_layouts.SelectedItem != null) xname = l_layouts.SelectedItem.ToString();
			};
		}
	}
}
