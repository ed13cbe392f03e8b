/*
 * Shows a print preview of the layout settings kept in Utils.CurrentOptions.xl, next to boxes for
 * margins in inches, fit to page, scale and tile counts. Data flows both ways. xl_to_screen copies
 * the stored settings into the controls. Every TextChanged, CheckedChanged or ValueChanged handler
 * calls screen_to_xl, which writes all controls back and regenerates the preview. The ui flag
 * stops that loop while the form fills its own controls. Validating handlers check each box as the
 * user leaves it, and both the print button and form close call printer_controller to reset the
 * document's controller.
 */
using System;
using System.Windows.Forms;
namespace fenberia
{
	public class PrintPreviewForm : Form
	{
		private Button b_print;
		private ComboBox c_zoom;
		private Label label1;
		private Label label2;
		private TextBox m_left;
		private TextBox m_top;
		private TextBox m_bottom;
		private TextBox m_right;
		private Label label3;
		/// <summary>
		/// The only public control. Nothing in this class sets its Document, so the pages it shows
		/// come from whoever builds the form.
		/// </summary>
		public PrintPreviewControl PreviewControl;
		private CheckBox m_fit;
		private TextBox m_scale;
		private Label label4;
		private Label label5;
		/// <summary>
		/// InitializeComponent limits m_repeat_x and m_repeat_y to 1..12 and starts both at 1;
		/// screen_to_xl stores them as repeat_x and repeat_y.
		/// </summary>
		private NumericUpDown m_repeat_x;
		private NumericUpDown m_repeat_y;




		/// <summary>
		/// Cleared while xl_to_screen fills the controls, so the change handlers it fires do not
		/// call screen_to_xl and write half-filled values back.
		/// </summary>
		private bool ui = true;	// user editable

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		public PrintPreviewForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// Runs after InitializeComponent because it writes into the controls created there.
			xl_to_screen();
			// Mono's print dialog leaves its printing controller on the document, which a preview
			// would keep and print through: the preview starts from a plain one and sets its own.
			printer_controller();
		}
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// InitializeComponent never creates a container, so components stays null and only
			// base.Dispose does any work.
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
		/// Each control gets its starting value before its handler is attached, so nothing here
		/// reaches screen_to_xl, and the constructor's xl_to_screen call then replaces these
		/// defaults with the stored settings.
		/// </summary>
		private void InitializeComponent()
		{
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(
                typeof(PrintPreviewForm));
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
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.m_repeat_x = new System.Windows.Forms.NumericUpDown();
            this.m_repeat_y = new System.Windows.Forms.NumericUpDown();
            ((System.ComponentModel.ISupportInitialize)(this.m_repeat_x)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_repeat_y)).BeginInit();
            this.SuspendLayout();
            // 
            // PreviewControl
            // 
            this.PreviewControl.AutoZoom = false;
            this.PreviewControl.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.PreviewControl.Location = new System.Drawing.Point(0, 48);
            this.PreviewControl.Name = "ppc";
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
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(176, 8);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(48, 24);
            this.label2.TabIndex = 5;
            this.label2.Text = "Margins, Inch:";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // m_left
            // 
            this.m_left.Location = new System.Drawing.Point(224, 8);
            this.m_left.Name = "m_left";
            this.m_left.Size = new System.Drawing.Size(56, 20);
            this.m_left.TabIndex = 6;
            this.m_left.Text = "";
            this.m_left.TextChanged += new System.EventHandler(this.m_left_TextChanged);
            this.m_left.Validating += new System.ComponentModel.CancelEventHandler(this.m_left_Validating);
            // 
            // m_top
            // 
            this.m_top.Location = new System.Drawing.Point(288, 0);
            this.m_top.Name = "m_top";
            this.m_top.Size = new System.Drawing.Size(56, 20);
            this.m_top.TabIndex = 7;
            this.m_top.Text = "";
            this.m_top.TextChanged += new System.EventHandler(this.m_top_TextChanged);
            this.m_top.Validating += new System.ComponentModel.CancelEventHandler(this.m_top_Validating);
            // 
            // m_bottom
            // 
            this.m_bottom.Location = new System.Drawing.Point(288, 24);
            this.m_bottom.Name = "m_bottom";
            this.m_bottom.Size = new System.Drawing.Size(56, 20);
            this.m_bottom.TabIndex = 8;
            this.m_bottom.Text = "";
            this.m_bottom.TextChanged += new System.EventHandler(this.m_bottom_TextChanged);
            this.m_bottom.Validating += new System.ComponentModel.CancelEventHandler(this.m_bottom_Validating);
            // 
            // m_right
            // 
            this.m_right.Location = new System.Drawing.Point(352, 8);
            this.m_right.Name = "m_right";
            this.m_right.Size = new System.Drawing.Size(56, 20);
            this.m_right.TabIndex = 9;
            this.m_right.Text = "";
            this.m_right.TextChanged += new System.EventHandler(this.m_right_TextChanged);
            this.m_right.Validating += new System.ComponentModel.CancelEventHandler(this.m_right_Validating);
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
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // m_scale
            // 
            this.m_scale.Location = new System.Drawing.Point(464, 24);
            this.m_scale.Name = "m_scale";
            this.m_scale.ReadOnly = true;
            this.m_scale.Size = new System.Drawing.Size(56, 20);
            this.m_scale.TabIndex = 12;
            this.m_scale.Text = "";
            this.m_scale.TextChanged += new System.EventHandler(this.m_scale_TextChanged);
            this.m_scale.Validating += new System.ComponentModel.CancelEventHandler(this.m_scale_Validating);
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(528, 8);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(40, 16);
            this.label4.TabIndex = 13;
            this.label4.Text = "Tile X";
            // 
            // label5
            // 
            this.label5.Location = new System.Drawing.Point(528, 24);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(40, 16);
            this.label5.TabIndex = 14;
            this.label5.Text = "Tile Y";
            // 
            // m_repeat_x
            // 
            this.m_repeat_x.Location = new System.Drawing.Point(568, 8);
            this.m_repeat_x.Maximum = new System.Decimal(new int[] {
                                                                       12,
                                                                       0,
                                                                       0,
                                                                       0});
            this.m_repeat_x.Minimum = new System.Decimal(new int[] {
                                                                       1,
                                                                       0,
                                                                       0,
                                                                       0});
            this.m_repeat_x.Name = "m_repeat_x";
            this.m_repeat_x.Size = new System.Drawing.Size(32, 20);
            this.m_repeat_x.TabIndex = 15;
            this.m_repeat_x.Value = new System.Decimal(new int[] {
                                                                     1,
                                                                     0,
                                                                     0,
                                                                     0});
            this.m_repeat_x.ValueChanged += new System.EventHandler(this.m_repeat_x_ValueChanged);
            // 
            // m_repeat_y
            // 
            this.m_repeat_y.Location = new System.Drawing.Point(568, 24);
            this.m_repeat_y.Maximum = new System.Decimal(new int[] {
                                                                       12,
                                                                       0,
                                                                       0,
                                                                       0});
            this.m_repeat_y.Minimum = new System.Decimal(new int[] {
                                                                       1,
                                                                       0,
                                                                       0,
                                                                       0});
            this.m_repeat_y.Name = "m_repeat_y";
            this.m_repeat_y.Size = new System.Drawing.Size(32, 20);
            this.m_repeat_y.TabIndex = 16;
            this.m_repeat_y.Value = new System.Decimal(new int[] {
                                                                     1,
                                                                     0,
                                                                     0,
                                                                     0});
            this.m_repeat_y.ValueChanged += new System.EventHandler(this.m_repeat_y_ValueChanged);
            // 
            // PrintPreviewForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(752, 533);
            this.Controls.Add(this.m_repeat_y);
            this.Controls.Add(this.m_repeat_x);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.m_scale);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.m_fit);
            this.Controls.Add(this.m_right);
            this.Controls.Add(this.m_bottom);
            this.Controls.Add(this.m_top);
            this.Controls.Add(this.m_left);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.c_zoom);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.b_print);
            this.Controls.Add(this.PreviewControl);
            this.DockPadding.Top = 48;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "PrintPreviewForm";
            this.Text = "Gartalia Form Print Preview";
            ((System.ComponentModel.ISupportInitialize)(this.m_repeat_x)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_repeat_y)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

		private void xl_to_screen()
		{
			// Each assignment below raises TextChanged or ValueChanged.
			ui = false;
			m_left.Text = Utils.to_inch(Utils.CurrentOptions.xl.margins.Left);
			m_right.Text = Utils.to_inch(Utils.CurrentOptions.xl.margins.Right);
			m_top.Text = Utils.to_inch(Utils.CurrentOptions.xl.margins.Top);
			m_bottom.Text = Utils.to_inch(Utils.CurrentOptions.xl.margins.Bottom);
			m_fit.Checked = Utils.CurrentOptions.xl.fit;
			// calc_scale runs before the scale is displayed whether fit is on or off, so the box
			// shows the value as it stands after that call.
			Utils.CurrentOptions.xl.calc_scale();
			m_scale.Text = Utils.to_inch(Utils.CurrentOptions.xl.scale);
			m_scale.ReadOnly = Utils.CurrentOptions.xl.fit;
			// NumericUpDown rejects values outside 1..12 with an exception, so stored repeat
			// counts must stay in that range.
			m_repeat_x.Value = Utils.CurrentOptions.xl.repeat_x;
			m_repeat_y.Value = Utils.CurrentOptions.xl.repeat_y;
			PreviewControl.InvalidatePreview();
			ui = true;
		}
		/// <summary>
		/// Reads every control, not only the one that changed, so a single edit also stores
		/// whatever the other boxes hold at that moment, each parsed by Utils.from_inch. Example:
		/// typing 0 in m_scale stores 0, which is replaced by 100 and written back to the box; the
		/// nested call reads that text, finds it above zero and finishes first, and then the outer
		/// call goes on to the fit check.
		/// </summary>
		private void screen_to_xl()
		{
			if(ui)
			{
				Utils.CurrentOptions.xl.margins.Left = Utils.from_inch(m_left.Text);
				Utils.CurrentOptions.xl.margins.Right = Utils.from_inch(m_right.Text);
				Utils.CurrentOptions.xl.margins.Top = Utils.from_inch(m_top.Text);
				Utils.CurrentOptions.xl.margins.Bottom = Utils.from_inch(m_bottom.Text);
				Utils.CurrentOptions.xl.fit = m_fit.Checked;
				Utils.CurrentOptions.xl.scale =  Utils.from_inch(m_scale.Text);
				// The cast drops any fraction, and the control limits keep the result within
				// 1..12.
				Utils.CurrentOptions.xl.repeat_x = (int)m_repeat_x.Value;
				Utils.CurrentOptions.xl.repeat_y = (int)m_repeat_y.Value;

				// A zero or negative scale becomes 100. Setting m_scale.Text re-enters this method
				// through TextChanged while ui is still true.
				if(Utils.CurrentOptions.xl.scale <= 0) 
				{	
					Utils.CurrentOptions.xl.scale = 100;
					m_scale.Text = Utils.to_inch(Utils.CurrentOptions.xl.scale);
				}
				// The scale box is editable only when fit is off. With fit on, the typed scale is
				// replaced by the computed one.
				m_scale.ReadOnly= Utils.CurrentOptions.xl.fit;
				// calc_scale is called here only when fit is on; with fit off, the scale parsed
				// from m_scale is kept as typed.
				if(Utils.CurrentOptions.xl.fit)
				{
					Utils.CurrentOptions.xl.calc_scale();
					m_scale.Text = Utils.to_inch(Utils.CurrentOptions.xl.scale);
				}
				// Marks the preview pages as stale so the control builds them again from the
				// updated settings.
				PreviewControl.InvalidatePreview();
			}
		}

		/// <summary>
		/// Print is called straight on PrintDoc with no print dialog, after the controller has been
		/// reset.
		/// </summary>
		private void b_print_Click(object sender, EventArgs e)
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
			// document's controller is left as it is.
			if (System.IO.Path.DirectorySeparatorChar == '/')
				Utils.CurrentOptions.xl.PrintDoc.PrintController = new System.Drawing.Printing.StandardPrintController();
		}

		/// <summary>
		/// The reset also runs on close, so a later print of the same document outside this form
		/// does not use the preview's controller.
		/// </summary>
		protected override void OnClosed(EventArgs e)
		{
			printer_controller();
			base.OnClosed(e);
		}

		/// <summary>
		/// Bounds are inclusive. float.Parse uses the current culture's decimal separator.
		/// </summary>
		private bool validate_float(string a_val, float a_min, float a_max)
		{
			float val = 0;
			string s_alert = "";
			bool ret = true;

			try
			{
				// float.Parse throws on empty text as well, so a cleared box fails as non-numeric.
				val = float.Parse(a_val);
			}
			catch(Exception)
			{
				ret = false;
				s_alert = "Numeric value required";
			}

			// Example: "abc" fails to parse, so ret is false and val stays 0; the minimum check is
			// skipped because ret is false, and 0 > 3 is false, so the message stays "Numeric
			// value required". "4" parses but fails the maximum check.
			if(ret && val < a_min) 
			{ 
				ret = false; 
				s_alert = "Value out of range"; 
			}
			if(val > a_max) 
			{ 
				s_alert = "Value out of range"; 
				ret = false; 
			}
	
			// Only one message is ever shown, the last one assigned.
			if(!ret) Utils.ShowOk(s_alert);
			return ret;
		}

		private void m_right_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Each margin is limited to 0..3 inches. Cancelling keeps focus in the box.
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
		/// Because the lower bound is 0.01, an entry of 0 is rejected here, even though
		/// screen_to_xl would turn a stored 0 into 100.
		/// </summary>
		private void m_scale_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Only validated when the box is editable, because ReadOnly does not stop Validating,
			// but fit keeps replacing the text.
			e.Cancel = !validate_float(m_scale.Text, 0.01f, 100);
		}

		private void c_zoom_SelectedIndexChanged(object sender, EventArgs e)
		{
			// The indices follow the Items order set in InitializeComponent, so reordering that
			// list changes the zoom each entry gives.
			switch(c_zoom.SelectedIndex)
			{
				case 0: PreviewControl.AutoZoom = true; break;
				case 1: PreviewControl.AutoZoom = false; PreviewControl.Zoom = 1.5; break;
				case 2: PreviewControl.AutoZoom = false; PreviewControl.Zoom = 1.25; break;
				case 3: PreviewControl.AutoZoom = false; PreviewControl.Zoom = 1.00; break;
				case 4: PreviewControl.AutoZoom = false; PreviewControl.Zoom = 0.75; break;
				case 5: PreviewControl.AutoZoom = false; PreviewControl.Zoom = 0.5; break;
				case 6: PreviewControl.AutoZoom = false; PreviewControl.Zoom = 0.25; break;
				case 7: PreviewControl.AutoZoom = false; PreviewControl.Zoom = 0.10f; break;
			}
			// Invalidate only repaints the pages that already exist, unlike InvalidatePreview in
			// screen_to_xl, because a zoom change does not alter page content.
			PreviewControl.Invalidate();
		}

		/// <summary>
		/// Every editable control routes to screen_to_xl in the same way, so a change to any one of
		/// them stores the whole form.
		/// </summary>
		private void m_left_TextChanged(object sender, EventArgs e)	{ screen_to_xl(); }
		private void m_top_TextChanged(object sender, EventArgs e)	{ screen_to_xl(); }
		private void m_bottom_TextChanged(object sender, EventArgs e) { screen_to_xl(); }
		private void m_right_TextChanged(object sender, EventArgs e) { screen_to_xl(); }
		private void m_scale_TextChanged(object sender, EventArgs e) { screen_to_xl(); }
		private void m_fit_CheckedChanged(object sender, EventArgs e) { screen_to_xl(); }
		private void m_repeat_x_ValueChanged(object sender, EventArgs e)	 { screen_to_xl(); }
		private void m_repeat_y_ValueChanged(object sender, EventArgs e) { screen_to_xl(); }
	}
}
