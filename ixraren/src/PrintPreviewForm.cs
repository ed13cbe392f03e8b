/*
 * Shows a print preview next to boxes for margins in inches, fit to page and scale, all kept in
 * Utils.CurrentOptions.xl. When the form loads, xl_to_screen fills the controls with ui off. After
 * that, every TextChanged or CheckedChanged handler calls screen_to_xl, which writes all controls
 * back and regenerates the preview. Validating handlers reject bad entries with a message box, and
 * printer_controller resets the document's print controller before printing and on close.
 */
using System;
using System.Drawing.Printing;
using System.Drawing;
using System.Windows.Forms;

namespace ixraren
{
	public class PrintPreviewForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button b_print;
		private System.Windows.Forms.ComboBox c_zoom;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox m_left;
		private System.Windows.Forms.TextBox m_top;
		private System.Windows.Forms.TextBox m_bottom;
		private System.Windows.Forms.TextBox m_right;
 
		/// <summary>
		/// xl_to_screen clears this for the length of its fill; screen_to_xl does nothing while it
		/// is false.
		/// </summary>
		private bool ui = true;
		/// <summary>
		/// Nothing in this class sets its Document, so the pages it shows come from whoever builds
		/// the form.
		/// </summary>
		public System.Windows.Forms.PrintPreviewControl PreviewControl;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.CheckBox m_fit;
		private System.Windows.Forms.TextBox m_scale;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Loading the stored settings waits for the Load event, so they are read when the form is
		/// first shown rather than when it is built.
		/// </summary>
		public PrintPreviewForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(PrintPreviewForm));
			this.PreviewControl = new System.Windows.Forms.PrintPreviewControl();
			this.b_print = new System.Windows.Forms.Button();
			this.c_zoom = new System.Windows.Forms.ComboBox();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.m_left = new System.Windows.Forms.TextBox();
			this.m_top = new System.Windows.Forms.TextBox();
			this.m_bottom = new System.Windows.Forms.TextBox();
			this.m_right = new System.Windows.Forms.TextBox();
			this.m_fit = new System.Windows.Forms.CheckBox();
			this.label3 = new System.Windows.Forms.Label();
			this.m_scale = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// PreviewControl
			// 
			this.PreviewControl.AutoZoom = false;
			this.PreviewControl.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.PreviewControl.Location = new System.Drawing.Point(0, 48);
			this.PreviewControl.Name = "PreviewControl";
			this.PreviewControl.Size = new System.Drawing.Size(752, 485);
			this.PreviewControl.TabIndex = 0;
			this.PreviewControl.Zoom = 1;
			// 
			// b_print
			// 
			this.b_print.Image = ((System.Drawing.Image)(resources.GetObject("b_print.Image")));
			this.b_print.Location = new System.Drawing.Point(8, 8);
			this.b_print.Name = "b_print";
			this.b_print.Size = new System.Drawing.Size(32, 32);
			this.b_print.TabIndex = 1;
			this.b_print.Click += new System.EventHandler(this.b_print_Click);
			// 
			// c_zoom
			// 
			this.c_zoom.Items.AddRange(new object[] {
														"Auto",
														"150%",
														"125%",
														"100%",
														"75%",
														"50%",
														"25%",
														"10%"});
			this.c_zoom.Location = new System.Drawing.Point(88, 8);
			this.c_zoom.Name = "c_zoom";
			this.c_zoom.Size = new System.Drawing.Size(80, 21);
			this.c_zoom.TabIndex = 3;
			this.c_zoom.Text = "100%";
			this.c_zoom.SelectedIndexChanged += new System.EventHandler(this.c_zoom_SelectedIndexChanged);
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(48, 8);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(40, 24);
			this.label1.TabIndex = 4;
			this.label1.Text = "Zoom:";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(176, 8);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(48, 24);
			this.label2.TabIndex = 5;
			this.label2.Text = "Margins, Inch:";
			this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// m_left
			// 
			this.m_left.Location = new System.Drawing.Point(224, 8);
			this.m_left.Name = "m_left";
			this.m_left.Size = new System.Drawing.Size(56, 20);
			this.m_left.TabIndex = 6;
			this.m_left.Text = "";
			this.m_left.Validating += new System.ComponentModel.CancelEventHandler(this.m_left_Validating);
			this.m_left.TextChanged += new System.EventHandler(this.m_left_TextChanged);
			// 
			// m_top
			// 
			this.m_top.Location = new System.Drawing.Point(288, 0);
			this.m_top.Name = "m_top";
			this.m_top.Size = new System.Drawing.Size(56, 20);
			this.m_top.TabIndex = 7;
			this.m_top.Text = "";
			this.m_top.Validating += new System.ComponentModel.CancelEventHandler(this.m_top_Validating);
			this.m_top.TextChanged += new System.EventHandler(this.m_top_TextChanged);
			// 
			// m_bottom
			// 
			this.m_bottom.Location = new System.Drawing.Point(288, 24);
			this.m_bottom.Name = "m_bottom";
			this.m_bottom.Size = new System.Drawing.Size(56, 20);
			this.m_bottom.TabIndex = 8;
			this.m_bottom.Text = "";
			this.m_bottom.Validating += new System.ComponentModel.CancelEventHandler(this.m_bottom_Validating);
			this.m_bottom.TextChanged += new System.EventHandler(this.m_bottom_TextChanged);
			// 
			// m_right
			// 
			this.m_right.Location = new System.Drawing.Point(352, 8);
			this.m_right.Name = "m_right";
			this.m_right.Size = new System.Drawing.Size(56, 20);
			this.m_right.TabIndex = 9;
			this.m_right.Text = "";
			this.m_right.Validating += new System.ComponentModel.CancelEventHandler(this.m_right_Validating);
			this.m_right.TextChanged += new System.EventHandler(this.m_right_TextChanged);
			// 
			// m_fit
			// 
			this.m_fit.Checked = true;
			this.m_fit.CheckState = System.Windows.Forms.CheckState.Checked;
			this.m_fit.Location = new System.Drawing.Point(424, 0);
			this.m_fit.Name = "m_fit";
			this.m_fit.Size = new System.Drawing.Size(80, 24);
			this.m_fit.TabIndex = 10;
			this.m_fit.Text = "Fit to Page";
			this.m_fit.CheckedChanged += new System.EventHandler(this.m_fit_CheckedChanged);
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(424, 24);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(40, 24);
			this.label3.TabIndex = 11;
			this.label3.Text = "Scale:";
			this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// m_scale
			// 
			this.m_scale.Location = new System.Drawing.Point(464, 24);
			this.m_scale.Name = "m_scale";
			this.m_scale.ReadOnly = true;
			this.m_scale.Size = new System.Drawing.Size(56, 20);
			this.m_scale.TabIndex = 12;
			this.m_scale.Text = "";
			this.m_scale.Validating += new System.ComponentModel.CancelEventHandler(this.m_scale_Validating);
			this.m_scale.TextChanged += new System.EventHandler(this.m_scale_TextChanged);
			// 
			// PrintPreviewForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(752, 533);
			this.Controls.Add(this.m_scale);
			this.Controls.Add(this.m_right);
			this.Controls.Add(this.m_bottom);
			this.Controls.Add(this.m_top);
			this.Controls.Add(this.m_left);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.m_fit);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.c_zoom);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.b_print);
			this.Controls.Add(this.PreviewControl);
			this.DockPadding.Top = 48;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "PrintPreviewForm";
			this.Text = "Gartalia Form Print Preview";
			this.Load += new System.EventHandler(this.PrintPreviewForm_Load);
			this.ResumeLayout(false);

		}

		#endregion

		/// <summary>
		/// PrintPreviewForm_Load is the only caller. Setting m_fit.Checked raises CheckedChanged
		/// only when the stored value differs from the designer's true, and that call is ignored
		/// here.
		/// </summary>
		private void xl_to_screen()
		{
			// Turns off screen_to_xl while the fields are filled, because each Text assignment
			// fires a TextChanged handler that would write partly loaded values back.
			ui = false;
			m_left.Text = Utils.to_inch(Utils.CurrentOptions.xl.margins.Left);
			m_right.Text = Utils.to_inch(Utils.CurrentOptions.xl.margins.Right);
			m_top.Text = Utils.to_inch(Utils.CurrentOptions.xl.margins.Top);
			m_bottom.Text = Utils.to_inch(Utils.CurrentOptions.xl.margins.Bottom);
			m_fit.Checked = Utils.CurrentOptions.xl.fit;
			// Recomputed before display so the scale box shows the value that fit produces.
			Utils.CurrentOptions.xl.calc_scale();
			m_scale.Text = Utils.to_inch(Utils.CurrentOptions.xl.scale);
			// With fit on, the scale is computed, so the box is read-only.
			m_scale.ReadOnly = Utils.CurrentOptions.xl.fit;
			PreviewControl.InvalidatePreview();
			ui = true;
		}
		/// <summary>
		/// Example with fit off: typing -1 as the scale stores -1, which 100 then replaces, and
		/// writing 100 to the box re-enters this method. The nested call reads 100, keeps it and
		/// refreshes the preview before the outer call finishes.
		/// </summary>
		private void screen_to_xl()
		{
			if( ui )
			{
				Utils.CurrentOptions.xl.margins.Left = Utils.from_inch(m_left.Text);
				Utils.CurrentOptions.xl.margins.Right = Utils.from_inch(m_right.Text);
				Utils.CurrentOptions.xl.margins.Top = Utils.from_inch(m_top.Text);
				Utils.CurrentOptions.xl.margins.Bottom = Utils.from_inch(m_bottom.Text);
				Utils.CurrentOptions.xl.fit= m_fit.Checked;
				Utils.CurrentOptions.xl.scale= Utils.from_inch(m_scale.Text);

		        // A zero or negative scale falls back to 100.
		        if(Utils.CurrentOptions.xl.scale<=0)
				{
					Utils.CurrentOptions.xl.scale = 100;
					m_scale.Text = Utils.to_inch(Utils.CurrentOptions.xl.scale);
				}
				// Read-only follows fit on every edit, so unticking Fit to Page unlocks the scale
				// box at once.
				m_scale.ReadOnly = Utils.CurrentOptions.xl.fit;
				// Fit overrides whatever scale was typed.
				if(Utils.CurrentOptions.xl.fit)
				{
					Utils.CurrentOptions.xl.calc_scale();
					m_scale.Text = Utils.to_inch(Utils.CurrentOptions.xl.scale);
				}
				
				PreviewControl.InvalidatePreview();
			}
		}

		/// <summary>
		/// Print is called straight on PrintDoc with no print dialog, after the controller has been
		/// reset.
		/// </summary>
		private void b_print_Click(object sender, System.EventArgs e)
		{
			printer_controller();
			Utils.CurrentOptions.xl.PrintDoc.Print();
		}

		/// <summary>
		/// Under Mono the preview leaves its own controller on the document, so a later print
		/// would only make preview pages: the document prints to the printer again. Windows
		/// needs nothing.
		/// </summary>
		private void printer_controller()
		{
			// A '/' separator is used here to mean a non-Windows runtime; on Windows the
			// controller is left untouched.
			if (System.IO.Path.DirectorySeparatorChar == '/')
				Utils.CurrentOptions.xl.PrintDoc.PrintController = new StandardPrintController();
		}

		/// <summary>
		/// The reset also runs on close, so later prints of the same document outside this form do
		/// not use the preview's controller.
		/// </summary>
		protected override void OnClosed(System.EventArgs e)
		{
			printer_controller();
			base.OnClosed(e);
		}

		/// <summary>
		/// Shows a message box and returns false when a_val is not a number or lies outside
		/// a_min..a_max inclusive.
		/// </summary>
		bool validate_float(string a_val, float a_min, float a_max)
		{
			float n = 0;
			string m = "";
			bool ok = true;
			try
			{
				// Empty text also makes float.Parse throw, so a cleared margin box reports
				// "Numeric value required".
				n = float.Parse(a_val);
			}
			catch( Exception )
			{
				ok = false;
				m = "Numeric value required";
			}
			// A failed parse leaves n at 0, so with a positive a_min such as 0.01 the range
			// message replaces the numeric one.
			if( n < a_min )
			{
				ok = false;
				m = "Value out of range";
			}
			// Example: "5" in a margin box parses, passes the 0 minimum and fails 5 > 3, which
			// gives "Value out of range".
			if( n > a_max )
			{
				m = "Value out of range";
				ok = false;
			}
			if( !ok )
			{
				Utils.ShowOk(m);
			}
			return ok;
		}
		private void m_right_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Cancelling keeps focus in the box until the margin lies within 0..3 inches.
			e.Cancel = !validate_float(m_right.Text, 0, 3);
		}

		private void m_top_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			e.Cancel = !validate_float(m_top.Text, 0, 3);
		}

		private void m_left_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			e.Cancel = !validate_float(m_left.Text, 0, 3);
		}

		private void m_bottom_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			e.Cancel = !validate_float(m_bottom.Text, 0, 3);
		}

		/// <summary>
		/// An entry of 0 parses but falls below 0.01, so it is reported as out of range rather than
		/// left for screen_to_xl to turn into 100.
		/// </summary>
		private void m_scale_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			e.Cancel = !validate_float(m_scale.Text, 0.01F, 100F);
		}

		private void c_zoom_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Cases follow the order of c_zoom.Items: index 0 is "Auto", then 150% down to 10%,
			// where Zoom 1.0 means 100%.
			switch(c_zoom.SelectedIndex)
			{
				case 0:
					PreviewControl.AutoZoom = true;
					break;
				case 1:
					PreviewControl.AutoZoom = false;
					PreviewControl.Zoom = 1.50;
					break;
				case 2:
					PreviewControl.AutoZoom = false;
					PreviewControl.Zoom = 1.25;
					break;
				case 3:
					PreviewControl.AutoZoom = false;
					PreviewControl.Zoom = 1.00;
					break;
				case 4:
					PreviewControl.AutoZoom = false;
					PreviewControl.Zoom = 0.75;
					break;
				case 5:
					PreviewControl.AutoZoom = false;
					PreviewControl.Zoom = 0.50;
					break;
				case 6:
					PreviewControl.AutoZoom = false;
					PreviewControl.Zoom = 0.25;
					break;
				case 7:
					PreviewControl.AutoZoom = false;
					PreviewControl.Zoom = 0.10F;
					break;
				
			}
			// Repaints the control so the new zoom shows at once.
			PreviewControl.Invalidate();
		}

		/// <summary>
		/// Every text box and the check box route to screen_to_xl, so any single edit rewrites all
		/// stored settings from the current controls.
		/// </summary>
		private void m_left_TextChanged(object sender, System.EventArgs e)
		{
			screen_to_xl();
		}

		private void m_top_TextChanged(object sender, System.EventArgs e)
		{
			screen_to_xl();
		}

		private void m_bottom_TextChanged(object sender, System.EventArgs e)
		{
			screen_to_xl();
		}

		private void m_right_TextChanged(object sender, System.EventArgs e)
		{
			screen_to_xl();
		}

		private void m_scale_TextChanged(object sender, System.EventArgs e)
		{
			screen_to_xl();
		}

		private void m_fit_CheckedChanged(object sender, System.EventArgs e)
		{
			screen_to_xl();
		}

		/// <summary>
		/// Runs after the controls exist and before the form first appears, so the user never sees
		/// the designer's empty boxes.
		/// </summary>
		private void PrintPreviewForm_Load(object sender, System.EventArgs e)
		{
			xl_to_screen();
		}

	} 
}
