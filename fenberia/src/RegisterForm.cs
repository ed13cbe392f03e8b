/*
 * Builds two small dialogs in code. RegisterForm lays out three labelled text boxes in rows 30
 * pixels apart, with OK and Cancel buttons below them. Dialogs supplies the button and label
 * helpers that these dialogs use.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace fenberia
{
	/// <summary>
	/// Asks for the name and the registration code; xlayout.register checks them.
	/// </summary>
	public class RegisterForm : Form
	{
		/// <summary>
		/// This form only lays these boxes out; nothing here reads or checks their text.
		/// </summary>
		public TextBox t_first_name = new TextBox();
		public TextBox t_last_name = new TextBox();
		public TextBox t_registration_code = new TextBox();

		public RegisterForm()
		{
			Text = "Register Gartalia Form";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			ClientSize = new Size(320, 150);
			string[] names = { "First name:", "Last name:", "Registration code:" };
			TextBox[] boxes = { t_first_name, t_last_name, t_registration_code };
			// Row i puts its box at y = 10 + 30i and its label two pixels lower, so row 2 sits at
			// 70 and 72.
			for (int i = 0; i < 3; i++)
			{
				Label l = new Label();
				l.Text = names[i];
				l.Bounds = new Rectangle(8, 12 + i * 30, 110, 20);
				boxes[i].Bounds = new Rectangle(120, 10 + i * 30, 190, 20);
				Controls.Add(l);
				Controls.Add(boxes[i]);
			}
			AcceptButton = Dialogs.add_button(this, "OK", DialogResult.OK, 150, 110);
			CancelButton = Dialogs.add_button(this, "Cancel", DialogResult.Cancel, 235, 110);
		}
	}

	/// <summary>
	/// Plain dialog helpers shared by the suite's small forms.
	/// </summary>
	public class Dialogs
	{
		/// <summary>
		/// Each button is 75 by 25 at the given point; its DialogResult closes a modal form when
		/// the button is clicked.
		/// </summary>
		public static Button add_button(Form f, string a_text, DialogResult a_result, int x, int y)
		{
			Button b = new Button();
			b.Text = a_text;
			b.DialogResult = a_result;
			b.Bounds = new Rectangle(x, y, 75, 25);
			f.Controls.Add(b);
			return b;
		}

		public static Label add_label(Form f, string a_text, Rectangle r)
		{
			Label l = new Label();
			l.Text = a_text;
			l.Bounds = r;
			f.Controls.Add(l);
			return l;
		}
	}
}
