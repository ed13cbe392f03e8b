/*
 * Runs a form-filling window in which a layout of fields is drawn over a background image. Each
 * field is bound by its xorder to a column of a DataTable, and the table's rows are the records of
 * a CSV file. On load the layout is read, columns are made up to the highest mapped column, and
 * field controls are placed on the scrolling panel. Typing, navigating, zooming, printing and
 * saving all go through save_record, which copies field text into the current row, and
 * show_current_record, which copies the row back into the fields. Dragging a column name from the
 * list onto a field remaps it, and changed mappings are saved with the layout on close.
 */
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Printing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using System.Text.RegularExpressions;
using System.Text;
using fenberia;

namespace quaradorview
{
	public class view_form : System.Windows.Forms.Form
	{
		/// <summary>
		/// Taken from Utils.CurrentOptions at construction: its items are the on-form fields, and
		/// it owns the print document, printer settings and zoom state.
		/// </summary>
		private fenberia.xlayout xl;

		/// <summary>
		/// Target of Save; while it is empty, Save asks for a file name first.
		/// </summary>
		private string csv_file = "";
		/// <summary>
		/// Every CSV line becomes a row here, header line included.
		/// </summary>
		private System.Data.DataTable
		dt;
		/// <summary>
		/// Index into dt.Rows of the record on screen; when the first line is a header, row 0 is
		/// that header and data starts at 1.
		/// </summary>
		private int current_record;
		/// <summary>
		/// xl_changed is set when a field is remapped by drag and makes closing save the layout;
		/// closing offers to save data only when csv_loaded and csv_changed are both set.
		/// </summary>
		private bool xl_changed,
			     csv_loaded,
		             csv_changed;

		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.Panel toolbar_panel;
		private System.Windows.Forms.Splitter splitter1;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem f_page_setup;
		private System.Windows.Forms.MenuItem f_print;
		private System.Windows.Forms.MenuItem menuItem4;
		private System.Windows.Forms.MenuItem f_exit;
		private System.Windows.Forms.MenuItem menuItem7;

		private System.Windows.Forms.MenuItem menuItem8;
		private System.Windows.Forms.MenuItem menuItem9;
		private System.Windows.Forms.MenuItem menuItem10;
		private System.Windows.Forms.MenuItem menuItem11;
		private System.Windows.Forms.MenuItem menuItem12;
		private System.Windows.Forms.MenuItem menuItem13;

		private System.Windows.Forms.MenuItem menuItem14;
		private System.Windows.Forms.MenuItem menuItem15;
		private System.Windows.Forms.ImageList tb_imageList;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ContextMenu zoom_menu;
		private System.Windows.Forms.MenuItem z_150;
		private System.Windows.Forms.MenuItem z_125;
		private System.Windows.Forms.MenuItem z_100;
		private System.Windows.Forms.MenuItem z_50;
		private System.Windows.Forms.MenuItem z_10;
		private System.Windows.Forms.MenuItem z_75;
		private System.Windows.Forms.ToolBar main_toolBar;
		private System.Windows.Forms.ToolBarButton b_zoom;
		private System.Windows.Forms.ToolBarButton b_print;
		private System.Windows.Forms.PrintDialog printDialog1;
		private System.Windows.Forms.PageSetupDialog pageSetupDialog1;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.Windows.Forms.MenuItem v_print_preview;
		private System.Windows.Forms.ToolBarButton b_preview;
		private System.Windows.Forms.MenuItem h_help;
		private System.Windows.Forms.MenuItem h_about;
		private System.Windows.Forms.MenuItem d_save;
		private System.Windows.Forms.MenuItem d_saveas;
		private System.Windows.Forms.SaveFileDialog saveFileDialog1;
		private System.Windows.Forms.ToolBarButton b_save;
		private System.Windows.Forms.ToolBarButton separator1;
		private System.Windows.Forms.ToolBarButton separator2;
		private System.Windows.Forms.MenuItem d_new;
		private System.Windows.Forms.MenuItem d_load;
		private System.Windows.Forms.MenuItem menuItem6;
		private System.Windows.Forms.OpenFileDialog openFileDialog1;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Panel img_panel;
		private System.Windows.Forms.Splitter splitter2;
		private System.Windows.Forms.CheckBox c_firstline;
		private System.Windows.Forms.ImageList r_imageList;
		private System.Windows.Forms.ToolBarButton b_rfirst;
		private System.Windows.Forms.ToolBar r_toolBar;
		private System.Windows.Forms.ToolBarButton b_rprev;
		private System.Windows.Forms.ToolBarButton b_rnext;
		private System.Windows.Forms.ToolBarButton b_rlast;
		private System.Windows.Forms.ToolBarButton b_radd;
		private System.Windows.Forms.ToolBarButton b_rdel;
		private System.Windows.Forms.ToolBarButton b_rseparator;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.ListBox l_columns;
		private System.Windows.Forms.Label l_records;
		private System.Windows.Forms.ToolBarButton b_new;
		private System.Windows.Forms.ToolBarButton b_load;
		private System.Windows.Forms.MenuItem v_first;
		private System.Windows.Forms.MenuItem v_prev;
		private System.Windows.Forms.MenuItem v_next;
		private System.Windows.Forms.MenuItem v_last;
		private System.Windows.Forms.MenuItem v_add;
		private System.Windows.Forms.MenuItem v_del;
		private System.Windows.Forms.MenuItem menuItem3;
		private System.Windows.Forms.MenuItem menuItem5;
		private System.Windows.Forms.MenuItem h_register;
		private System.Windows.Forms.MenuItem h_adv;
		private System.Windows.Forms.MenuItem f_print_bg;
        private System.Windows.Forms.MenuItem z_25;

		public view_form(string[] args)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// Utils.Initialize runs before CurrentOptions is read, so xl here is the same object
			// whose PrintPage handler is wired below.
			Utils.Initialize();
			xl=Utils.CurrentOptions.xl;

			// by default, use the same directory as the main
			// form viewer, and the same file name as the CSV
			if (args.Length>=2) {
				// app is called from the main form viewer,
				// with layout and print settings:
				xl.path =args[0];
				xl.xname=args[1];
			} else 
			if (args.Length==1) {
				xl.path=args[0];
				// This splits a full file path at the last backslash or slash and drops the
				// extension, so C:\forms\tax.csv gives path C:\forms and xname tax. A name
				// without an extension does not match, and the whole argument stays in path.
				Regex rx=new Regex(@"^(.*)[\\/]([^\\/]+)\.([^\\/^\.]+)$");
          			Match mc=rx.Match(xl.path);
          			if (mc.Success) {
          				xl.path=mc.Groups[1].ToString();
          				xl.xname=mc.Groups[2].ToString();
          			} 
			}
			else {
				// nothing set, maybe loading alone:
				xl.path=Utils.datapath;
				// With no arguments, a layout named layout is looked for in the data directory.
				xl.xname="layout";
			}

	              	xl.PrintDoc.PrintPage+=new PrintPageEventHandler(
	              			Utils.CurrentOptions.xl.pd_PrintMultiPage);
	              	// Each print, and each rendering of a preview, starts at the first page of its range.
	              	xl.PrintDoc.BeginPrint+=new PrintEventHandler(pd_BeginPrint);
	              	// The printer and page settings stored with the layout are copied onto the
	              	// print document before any print or preview.
	              	xl.PrintDoc.PrinterSettings.PrinterName=xl.PrinterConfig.PrinterName;
	              	xl.PrintDoc.DefaultPageSettings =xl.PageSetup;

			// Columns are added later by autocreate_columns and load_csv, and rows by new_record
			// and load_csv.
			dt=new DataTable();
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
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(view_form));
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.d_new = new System.Windows.Forms.MenuItem();
			this.d_load = new System.Windows.Forms.MenuItem();
			this.d_save = new System.Windows.Forms.MenuItem();
			this.d_saveas = new System.Windows.Forms.MenuItem();
			this.menuItem6 = new System.Windows.Forms.MenuItem();
			this.f_print_bg = new System.Windows.Forms.MenuItem();
			this.f_page_setup = new System.Windows.Forms.MenuItem();
			this.f_print = new System.Windows.Forms.MenuItem();
			this.menuItem4 = new System.Windows.Forms.MenuItem();
			this.f_exit = new System.Windows.Forms.MenuItem();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.v_print_preview = new System.Windows.Forms.MenuItem();
			this.menuItem14 = new System.Windows.Forms.MenuItem();
			this.v_first = new System.Windows.Forms.MenuItem();
			this.v_prev = new System.Windows.Forms.MenuItem();
			this.v_next = new System.Windows.Forms.MenuItem();
			this.v_last = new System.Windows.Forms.MenuItem();
			this.menuItem3 = new System.Windows.Forms.MenuItem();
			this.v_add = new System.Windows.Forms.MenuItem();
			this.v_del = new System.Windows.Forms.MenuItem();
			this.menuItem15 = new System.Windows.Forms.MenuItem();
			this.h_help = new System.Windows.Forms.MenuItem();
			this.h_adv = new System.Windows.Forms.MenuItem();
			this.h_about = new System.Windows.Forms.MenuItem();
			this.menuItem5 = new System.Windows.Forms.MenuItem();
			this.h_register = new System.Windows.Forms.MenuItem();
			this.z_150 = new System.Windows.Forms.MenuItem();
			this.z_125 = new System.Windows.Forms.MenuItem();
			this.z_100 = new System.Windows.Forms.MenuItem();
			this.z_75 = new System.Windows.Forms.MenuItem();
			this.z_50 = new System.Windows.Forms.MenuItem();
            this.z_25 = new System.Windows.Forms.MenuItem();
			this.z_10 = new System.Windows.Forms.MenuItem();
			this.menuItem7 = new System.Windows.Forms.MenuItem();
			this.menuItem8 = new System.Windows.Forms.MenuItem();
			this.menuItem9 = new System.Windows.Forms.MenuItem();
			this.menuItem10 = new System.Windows.Forms.MenuItem();
			this.menuItem11 = new System.Windows.Forms.MenuItem();
			this.menuItem12 = new System.Windows.Forms.MenuItem();
			this.menuItem13 = new System.Windows.Forms.MenuItem();
			this.zoom_menu = new System.Windows.Forms.ContextMenu();
			this.toolbar_panel = new System.Windows.Forms.Panel();
			this.main_toolBar = new System.Windows.Forms.ToolBar();
			this.b_new = new System.Windows.Forms.ToolBarButton();
			this.b_load = new System.Windows.Forms.ToolBarButton();
			this.b_save = new System.Windows.Forms.ToolBarButton();
			this.separator1 = new System.Windows.Forms.ToolBarButton();
			this.b_zoom = new System.Windows.Forms.ToolBarButton();
			this.separator2 = new System.Windows.Forms.ToolBarButton();
			this.b_preview = new System.Windows.Forms.ToolBarButton();
			this.b_print = new System.Windows.Forms.ToolBarButton();
			this.tb_imageList = new System.Windows.Forms.ImageList(this.components);
			this.splitter1 = new System.Windows.Forms.Splitter();
			this.printDialog1 = new System.Windows.Forms.PrintDialog();
			this.pageSetupDialog1 = new System.Windows.Forms.PageSetupDialog();
			this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
			this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
			this.panel1 = new System.Windows.Forms.Panel();
			this.label1 = new System.Windows.Forms.Label();
			this.l_columns = new System.Windows.Forms.ListBox();
			this.r_toolBar = new System.Windows.Forms.ToolBar();
			this.b_rfirst = new System.Windows.Forms.ToolBarButton();
			this.b_rprev = new System.Windows.Forms.ToolBarButton();
			this.b_rnext = new System.Windows.Forms.ToolBarButton();
			this.b_rlast = new System.Windows.Forms.ToolBarButton();
			this.b_rseparator = new System.Windows.Forms.ToolBarButton();
			this.b_radd = new System.Windows.Forms.ToolBarButton();
			this.b_rdel = new System.Windows.Forms.ToolBarButton();
			this.r_imageList = new System.Windows.Forms.ImageList(this.components);
			this.c_firstline = new System.Windows.Forms.CheckBox();
			this.l_records = new System.Windows.Forms.Label();
			this.img_panel = new System.Windows.Forms.Panel();
			this.splitter2 = new System.Windows.Forms.Splitter();
			this.toolbar_panel.SuspendLayout();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						   this.menuItem1,
																						   this.menuItem2,
																						   this.menuItem14,
																						   this.menuItem15});
			// 
			// menuItem1
			// 
			this.menuItem1.Index = 0;
			this.menuItem1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					   this.d_new,
																					   this.d_load,
																					   this.d_save,
																					   this.d_saveas,
																					   this.menuItem6,
																					   this.f_print_bg,
																					   this.f_page_setup,
																					   this.f_print,
																					   this.menuItem4,
																					   this.f_exit});
			this.menuItem1.Text = "File";
			// 
			// d_new
			// 
			this.d_new.Index = 0;
			this.d_new.Text = "New";
			this.d_new.Click += new System.EventHandler(this.d_new_Click);
			// 
			// d_load
			// 
			this.d_load.Index = 1;
			this.d_load.Shortcut = System.Windows.Forms.Shortcut.F3;
			this.d_load.Text = "Load...";
			this.d_load.Click += new System.EventHandler(this.d_load_Click);
			// 
			// d_save
			// 
			this.d_save.Index = 2;
			this.d_save.Shortcut = System.Windows.Forms.Shortcut.CtrlS;
			this.d_save.Text = "Save";
			this.d_save.Click += new System.EventHandler(this.d_save_Click);
			// 
			// d_saveas
			// 
			this.d_saveas.Index = 3;
			this.d_saveas.Text = "Save As...";
			this.d_saveas.Click += new System.EventHandler(this.d_saveas_Click);
			// 
			// menuItem6
			// 
			this.menuItem6.Index = 4;
			this.menuItem6.Text = "-";
			// 
			// f_print_bg
			// 
			this.f_print_bg.Index = 5;
			this.f_print_bg.Text = "Print Background Image";
			this.f_print_bg.Click += new System.EventHandler(this.f_print_bg_Click);
			// 
			// f_page_setup
			// 
			this.f_page_setup.Index = 6;
			this.f_page_setup.Text = "Page Setup...";
			this.f_page_setup.Click += new System.EventHandler(this.f_page_setup_Click);
			// 
			// f_print
			// 
			this.f_print.Index = 7;
			this.f_print.Shortcut = System.Windows.Forms.Shortcut.CtrlP;
			this.f_print.Text = "Print...";
			this.f_print.Click += new System.EventHandler(this.f_print_Click);
			// 
			// menuItem4
			// 
			this.menuItem4.Index = 8;
			this.menuItem4.Text = "-";
			// 
			// f_exit
			// 
			this.f_exit.Index = 9;
			this.f_exit.Text = "Exit";
			this.f_exit.Click += new System.EventHandler(this.f_exit_Click);
			// 
			// menuItem2
			// 
			this.menuItem2.Index = 1;
			this.menuItem2.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					   this.v_print_preview});
			this.menuItem2.Text = "View";
			// 
			// v_print_preview
			// 
			this.v_print_preview.Index = 0;
			this.v_print_preview.Text = "Print Preview";
			this.v_print_preview.Click += new System.EventHandler(this.v_print_preview_Click);
			// 
			// menuItem14
			// 
			this.menuItem14.Index = 2;
			this.menuItem14.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						this.v_first,
																						this.v_prev,
																						this.v_next,
																						this.v_last,
																						this.menuItem3,
																						this.v_add,
																						this.v_del});
			this.menuItem14.Text = "Navigate";
			// 
			// v_first
			// 
			this.v_first.Index = 0;
			this.v_first.Text = "Go To First Record";
			this.v_first.Click += new System.EventHandler(this.v_first_Click);
			// 
			// v_prev
			// 
			this.v_prev.Index = 1;
			this.v_prev.Text = "Go To Previous Record";
			this.v_prev.Click += new System.EventHandler(this.v_prev_Click);
			// 
			// v_next
			// 
			this.v_next.Index = 2;
			this.v_next.Text = "Go To Next Record";
			this.v_next.Click += new System.EventHandler(this.v_next_Click);
			// 
			// v_last
			// 
			this.v_last.Index = 3;
			this.v_last.Text = "Go To Last Record";
			this.v_last.Click += new System.EventHandler(this.v_last_Click);
			// 
			// menuItem3
			// 
			this.menuItem3.Index = 4;
			this.menuItem3.Text = "-";
			// 
			// v_add
			// 
			this.v_add.Index = 5;
			this.v_add.Text = "Add New Record";
			this.v_add.Click += new System.EventHandler(this.v_add_Click);
			// 
			// v_del
			// 
			this.v_del.Index = 6;
			this.v_del.Text = "Delete Current Record";
			this.v_del.Click += new System.EventHandler(this.v_del_Click);
			// 
			// menuItem15
			// 
			this.menuItem15.Index = 3;
			this.menuItem15.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						this.h_help,
																						this.h_adv,
																						this.h_about,
																						this.menuItem5,
																						this.h_register});
			this.menuItem15.Text = "Help";
			// 
			// h_help
			// 
			this.h_help.Index = 0;
			this.h_help.Shortcut = System.Windows.Forms.Shortcut.F1;
			this.h_help.Text = "Gartalia Form Viewer Help";
			this.h_help.Click += new System.EventHandler(this.h_help_Click);
			// 
			// h_adv
			// 
			this.h_adv.Index = 1;
			this.h_adv.Text = "Gartalia Form Viewer Advanced Topics";
			this.h_adv.Click += new System.EventHandler(this.h_adv_Click);
			// 
			// h_about
			// 
			this.h_about.Index = 2;
			this.h_about.Text = "About Gartalia Form Viewer";
			this.h_about.Click += new System.EventHandler(this.h_about_Click);
			// 
			// menuItem5
			// 
			this.menuItem5.Index = 3;
			this.menuItem5.Text = "-";
			// 
			// h_register
			// 
			this.h_register.Index = 4;
			this.h_register.Text = "Register";
			this.h_register.Click += new System.EventHandler(this.h_register_Click);
			// 
			// z_150
			// 
			this.z_150.Index = 0;
			this.z_150.Text = "150%";
			this.z_150.Click += new System.EventHandler(this.z_150_Click);
			// 
			// z_125
			// 
			this.z_125.Index = 1;
			this.z_125.Text = "125%";
			this.z_125.Click += new System.EventHandler(this.z_125_Click);
			// 
			// z_100
			// 
			this.z_100.Index = 2;
			this.z_100.Text = "100%";
			this.z_100.Click += new System.EventHandler(this.z_100_Click);
			// 
			// z_75
			// 
			this.z_75.Index = 3;
			this.z_75.Text = "75%";
			this.z_75.Click += new System.EventHandler(this.z_75_Click);
			// 
			// z_50
			// 
			this.z_50.Index = 4;
			this.z_50.Text = "50%";
			this.z_50.Click += new System.EventHandler(this.z_50_Click);
			// 
			// z_25
			// 
			this.z_25.Index = 5;
			this.z_25.Text = "25%";
			this.z_25.Click += new System.EventHandler(this.z_25_Click);
			// 
			// z_10
			// 
			this.z_10.Index = 6;
			this.z_10.Text = "10%";
			this.z_10.Click += new System.EventHandler(this.z_10_Click);
			// 
			// menuItem7
			// 
			this.menuItem7.Index = -1;
			this.menuItem7.Text = "Zoom 150%";
			// 
			// menuItem8
			// 
			this.menuItem8.Index = -1;
			this.menuItem8.Text = "Zoom 125%";
			// 
			// menuItem9
			// 
			this.menuItem9.Index = -1;
			this.menuItem9.Text = "Zoom 100%";
			// 
			// menuItem10
			// 
			this.menuItem10.Index = -1;
			this.menuItem10.Text = "Zoom 75%";
			// 
			// menuItem11
			// 
			this.menuItem11.Index = -1;
			this.menuItem11.Text = "Zoom 50%";
			// 
			// menuItem12
			// 
			this.menuItem12.Index = -1;
			this.menuItem12.Text = "Zoom 25%";
			// 
			// menuItem13
			// 
			this.menuItem13.Index = -1;
			this.menuItem13.Text = "Zoom 10%";
			// 
			// zoom_menu
			// 
			this.zoom_menu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.z_150,
																					  this.z_125,
																					  this.z_100,
																					  this.z_75,
																					  this.z_50,
																					  this.z_25,
																					  this.z_10});
			// 
			// toolbar_panel
			// 
			this.toolbar_panel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.toolbar_panel.Controls.AddRange(new System.Windows.Forms.Control[] {
																						this.main_toolBar});
			this.toolbar_panel.Dock = System.Windows.Forms.DockStyle.Top;
			this.toolbar_panel.Location = new System.Drawing.Point(0, 0);
			this.toolbar_panel.Name = "toolbar_panel";
			this.toolbar_panel.Size = new System.Drawing.Size(712, 28);
			this.toolbar_panel.TabIndex = 0;
			// 
			// main_toolBar
			// 
			this.main_toolBar.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
																							 this.b_new,
																							 this.b_load,
																							 this.b_save,
																							 this.separator1,
																							 this.b_zoom,
																							 this.separator2,
																							 this.b_preview,
																							 this.b_print});
			this.main_toolBar.DropDownArrows = true;
			this.main_toolBar.ImageList = this.tb_imageList;
			this.main_toolBar.Location = new System.Drawing.Point(0, 0);
			this.main_toolBar.Name = "main_toolBar";
			this.main_toolBar.ShowToolTips = true;
			this.main_toolBar.Size = new System.Drawing.Size(710, 28);
			this.main_toolBar.TabIndex = 0;
			this.main_toolBar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.main_toolBar_ButtonClick);
			// 
			// b_new
			// 
			this.b_new.ImageIndex = 0;
			this.b_new.Tag = "new";
			this.b_new.ToolTipText = "Fill the Form with new data";
			// 
			// b_load
			// 
			this.b_load.ImageIndex = 1;
			this.b_load.Tag = "load";
			this.b_load.ToolTipText = "Load CSV file";
			// 
			// b_save
			// 
			this.b_save.ImageIndex = 2;
			this.b_save.Tag = "save";
			this.b_save.ToolTipText = "Save data to CSV file";
			// 
			// separator1
			// 
			this.separator1.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// b_zoom
			// 
			this.b_zoom.DropDownMenu = this.zoom_menu;
			this.b_zoom.ImageIndex = 6;
			this.b_zoom.Style = System.Windows.Forms.ToolBarButtonStyle.DropDownButton;
			this.b_zoom.Tag = "zoom";
			this.b_zoom.ToolTipText = "Zoom your form";
			// 
			// separator2
			// 
			this.separator2.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// b_preview
			// 
			this.b_preview.ImageIndex = 14;
			this.b_preview.Tag = "preview";
			this.b_preview.ToolTipText = "Print Preview";
			// 
			// b_print
			// 
			this.b_print.ImageIndex = 3;
			this.b_print.Tag = "print";
			this.b_print.ToolTipText = "Print your Form";
			// 
			// tb_imageList
			// 
			this.tb_imageList.ImageSize = new System.Drawing.Size(16, 16);
			this.tb_imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("tb_imageList.ImageStream")));
			this.tb_imageList.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// splitter1
			// 
			this.splitter1.Dock = System.Windows.Forms.DockStyle.Top;
			this.splitter1.Location = new System.Drawing.Point(0, 28);
			this.splitter1.Name = "splitter1";
			this.splitter1.Size = new System.Drawing.Size(712, 3);
			this.splitter1.TabIndex = 1;
			this.splitter1.TabStop = false;
			// 
			// saveFileDialog1
			// 
			this.saveFileDialog1.FileName = "doc1";
			// 
			// panel1
			// 
			this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panel1.Controls.AddRange(new System.Windows.Forms.Control[] {
																				 this.label1,
																				 this.l_columns,
																				 this.r_toolBar,
																				 this.c_firstline,
																				 this.l_records});
			this.panel1.Dock = System.Windows.Forms.DockStyle.Left;
			this.panel1.Location = new System.Drawing.Point(0, 31);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(152, 398);
			this.panel1.TabIndex = 3;
			// 
			// label1
			// 
			this.label1.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.label1.Location = new System.Drawing.Point(8, 88);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(112, 23);
			this.label1.TabIndex = 9;
			this.label1.Text = "Columns:";
			// 
			// l_columns
			// 
			this.l_columns.Location = new System.Drawing.Point(8, 112);
			this.l_columns.Name = "l_columns";
			this.l_columns.Size = new System.Drawing.Size(136, 277);
			this.l_columns.TabIndex = 8;
			this.l_columns.SelectedIndexChanged += new System.EventHandler(this.l_columns_SelectedIndexChanged);
			this.l_columns.MouseDown += new System.Windows.Forms.MouseEventHandler(this.l_columns_MouseDown);
			this.l_columns.MouseUp += new System.Windows.Forms.MouseEventHandler(this.l_columns_MouseUp);
			// 
			// r_toolBar
			// 
			this.r_toolBar.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
																						 this.b_rfirst,
																						 this.b_rprev,
																						 this.b_rnext,
																						 this.b_rlast,
																						 this.b_rseparator,
																						 this.b_radd,
																						 this.b_rdel});
			this.r_toolBar.DropDownArrows = true;
			this.r_toolBar.ImageList = this.r_imageList;
			this.r_toolBar.Location = new System.Drawing.Point(0, 0);
			this.r_toolBar.Name = "r_toolBar";
			this.r_toolBar.ShowToolTips = true;
			this.r_toolBar.Size = new System.Drawing.Size(150, 28);
			this.r_toolBar.TabIndex = 7;
			this.r_toolBar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.r_toolBar_ButtonClick);
			// 
			// b_rfirst
			// 
			this.b_rfirst.ImageIndex = 0;
			this.b_rfirst.Tag = "rfirst";
			this.b_rfirst.ToolTipText = "First Record";
			// 
			// b_rprev
			// 
			this.b_rprev.ImageIndex = 1;
			this.b_rprev.Tag = "rprev";
			this.b_rprev.ToolTipText = "PreviousRecord";
			// 
			// b_rnext
			// 
			this.b_rnext.ImageIndex = 2;
			this.b_rnext.Tag = "rnext";
			this.b_rnext.ToolTipText = "Next Record";
			// 
			// b_rlast
			// 
			this.b_rlast.ImageIndex = 3;
			this.b_rlast.Tag = "rlast";
			this.b_rlast.ToolTipText = "Last Record";
			// 
			// b_rseparator
			// 
			this.b_rseparator.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// b_radd
			// 
			this.b_radd.ImageIndex = 4;
			this.b_radd.Tag = "radd";
			this.b_radd.ToolTipText = "Add Record";
			// 
			// b_rdel
			// 
			this.b_rdel.ImageIndex = 5;
			this.b_rdel.Tag = "rdel";
			this.b_rdel.ToolTipText = "Delete Record";
			// 
			// r_imageList
			// 
			this.r_imageList.ImageSize = new System.Drawing.Size(16, 16);
			this.r_imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("r_imageList.ImageStream")));
			this.r_imageList.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// c_firstline
			// 
			this.c_firstline.Location = new System.Drawing.Point(8, 48);
			this.c_firstline.Name = "c_firstline";
			this.c_firstline.Size = new System.Drawing.Size(136, 40);
			this.c_firstline.TabIndex = 6;
			this.c_firstline.Text = "Column names are in the first line";
			this.c_firstline.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
			this.c_firstline.CheckedChanged += new System.EventHandler(this.c_firstline_CheckedChanged);
			// 
			// l_records
			// 
			this.l_records.Location = new System.Drawing.Point(8, 32);
			this.l_records.Name = "l_records";
			this.l_records.Size = new System.Drawing.Size(136, 23);
			this.l_records.TabIndex = 10;
			// 
			// img_panel
			// 
			this.img_panel.AutoScroll = true;
			this.img_panel.BackColor = System.Drawing.SystemColors.Window;
			this.img_panel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.img_panel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.img_panel.Location = new System.Drawing.Point(155, 31);
			this.img_panel.Name = "img_panel";
			this.img_panel.Size = new System.Drawing.Size(557, 398);
			this.img_panel.TabIndex = 2;
			this.img_panel.Paint += new System.Windows.Forms.PaintEventHandler(this.img_panel_Paint);
			// 
			// splitter2
			// 
			this.splitter2.Location = new System.Drawing.Point(152, 31);
			this.splitter2.Name = "splitter2";
			this.splitter2.Size = new System.Drawing.Size(3, 398);
			this.splitter2.TabIndex = 4;
			this.splitter2.TabStop = false;
			// 
			// view_form
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(712, 429);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.img_panel,
																		  this.splitter2,
																		  this.panel1,
																		  this.splitter1,
																		  this.toolbar_panel});
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Menu = this.mainMenu1;
			this.Name = "view_form";
			this.Text = "Gartalia Form Viewer";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.view_form_Closing);
			this.Load += new System.EventHandler(this.view_form_Load);
			this.toolbar_panel.ResumeLayout(false);
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		/// 
		[STAThread]
		static void Main(string[] args)
		{
			Application.Run(new view_form(args));
		}

		/// <summary>
		/// Resets the form to one blank record with nothing loaded. Callers empty dt first, and on
		/// the Load path dt has no columns yet, so that row starts with no cells. If the header box
		/// was ticked, unticking it fires c_firstline_CheckedChanged, which writes the blanked
		/// fields into row 0.
		/// </summary>
		private void init_form()
		{
			// insert new empty record
			new_record();

			// set record to 1 (or 2 if
			// first line is header)
			current_record=0;

			// clear all fields
			clear();

			// clear 'firstline' tick box
			c_firstline.Checked=false;

			// update l_records
			update_l_records();

			// not loaded, so don't prompt to save
			csv_loaded =false;
			// An empty csv_file makes the next Save ask for a file name.
			csv_changed=false;
			csv_file="";

			// show navigation staus
			show_nav();
		}

		/// <summary>
		/// Replaces xl with the layout read from path and xname, then loads its background into the
		/// panel if it has one; a failed image load is reported and the form goes on without it.
		/// </summary>
		private void layout_load()
		{
			// load layout from xname
			xl=Utils.load_layout(xl.path, xl.xname);

			// load background image
			if (xl.HasBackground)
				if (!(xl.load_image(img_panel)))
					Utils.ShowOk("Cannot load background image '"+xl.path+"/"+xl.xname+".img'");

			// position correct
			current_record=(c_firstline.Checked) ? 1 : 0;
		}

		/// <summary>
		/// The order matters: the layout is loaded before columns are made from its field mappings,
		/// and columns exist before add_to_panel writes preset field text into the current row and
		/// before the list box is filled.
		/// </summary>
		private void view_form_Load(object sender, System.EventArgs e)
		{
			xl_changed=false;
			init_form();
			layout_load();
			autocreate_columns();
			populate_listbox();
			add_to_panel();
			check_status();
			ShowPrintBG();

			// set toolbar zoom button to zoom from layout
			zoom_to_toolbar(Utils.CurrentOptions.xl.ZoomPercent);
		}

		private void check_status()
		{
			// check license key
			if (xl.status>2)
				xl.expired();
			// A status above 2 runs expired() before the form closes. A negative status closes the
			// form without it, once the message loop runs: under Mono a form closed from its own
			// Load ends in an exception.
			if (xl.status>2 || xl.status<0)
				this.BeginInvoke(new MethodInvoker(this.Close));
		}

		/// <summary>
		/// Puts every item on the image panel. Items of type 2 are fields: they get drag-and-drop
		/// and text-change handlers and a Tag pointing back at their xfield, which x_DragDrop and
		/// x_TextChanged read. A mapped field with preset text writes that text into the current
		/// row. This also runs again after each zoom.
		/// </summary>
		private void add_to_panel()
		{
			// add all controls to the right panel
			xfield tf;
			foreach (iitem o in xl.xitems) {
				o.add_to_panel(img_panel);
				if (o.get_xtype()==2) {
					tf=(xfield)o;
					tf.xcontrol.AllowDrop=true;
					tf.xcontrol.DragDrop += new System.Windows.Forms.DragEventHandler(this.x_DragDrop);
					tf.xcontrol.DragEnter += new System.Windows.Forms.DragEventHandler(this.x_DragEnter);
					tf.xcontrol.TextChanged += new EventHandler(this.x_TextChanged);
					tf.xcontrol.Tag=tf;
					if (tf.xorder!=-1 && tf.text!="")
						dt.Rows[current_record][tf.xorder]=tf.text;
				}
			}
		}

		/// <summary>
		/// AutoScrollPosition is zero or negative, so drawing the image at it shifts the image by
		/// the scroll amount and keeps it under the field controls. Nothing is painted until a
		/// zoomed image exists.
		/// </summary>
		private void img_panel_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			if (xl.ZoomedImage == null)
				return;
			Graphics g = e.Graphics;
			// if we have an image and are using it, draw it out:
			if (xl.HasBackground)
				g.DrawImageUnscaled(xl.ZoomedImage, img_panel.AutoScrollPosition.X,img_panel.AutoScrollPosition.Y );
			else
				g.Clear(Color.White);
		}

		/// <summary>
		/// Picks the toolbar image that shows the zoom level; for example 75 gives image 7, and any
		/// value not in the menu shows the 100 percent image.
		/// </summary>
		private void zoom_to_toolbar(int a_zoom)
		{
			// set the zoom button in the toolbar to the right of the value chosen
			int i=6;	// else 100%
			switch(a_zoom) {
				case 150: i=4;break;
				case 125: i=5;break;
				case 100: i=6;break;
				case 75:  i=7;break;
				case 50:  i=8;break;
				case 25:  i=9;break;
				case 10:  i=10;break;
				default:  i=6;break;
			}
			b_zoom.ImageIndex = i;
		}

		/// <summary>
		/// Field text is saved into dt first, because add_to_panel places the controls again
		/// afterwards. The zoom value is stored only when an original image exists; otherwise only
		/// the toolbar image changes. The scroll is reset to the top-left so the redrawn image and
		/// controls line up.
		/// </summary>
		private void apply_zoom(int a_zoom)
		{
			save_record();
			zoom_to_toolbar(a_zoom);
			if (xl.bmorig!=null) {
				Utils.CurrentOptions.xl.ZoomPercent=a_zoom;
				xl.zoom(img_panel);
			}
			img_panel.AutoScrollPosition=new Point(0,0);
			add_to_panel();
			img_panel.Invalidate();
		}

		private void z_150_Click(object sender, System.EventArgs e)
		{
			apply_zoom(150);
		}

		private void z_125_Click(object sender, System.EventArgs e)
		{
			apply_zoom(125);
		}

		private void z_100_Click(object sender, System.EventArgs e)
		{
			apply_zoom(100);
		}

		private void z_75_Click(object sender, System.EventArgs e)
		{
			apply_zoom(75);
		}

		private void z_50_Click(object sender, System.EventArgs e)
		{
			apply_zoom(50);
		}

		private void z_25_Click(object sender, System.EventArgs e)
		{
			apply_zoom(25);
		}

		private void z_10_Click(object sender, System.EventArgs e)
		{
			apply_zoom(10);
		}

		private void f_exit_Click(object sender, System.EventArgs e)
		{
			Application.Exit();
		}

		/// <summary>
		/// Prints only the current record: its row index is used as both ends of the page range,
		/// and the dialog does not offer a page choice.
		/// </summary>
		private void print(bool a_with_dialog)
		{
			if (xl.bmorig!=null) {
				// save everything first
				save_record();

				// print only current record
				xl.PrinterConfig.FromPage=current_record;
				xl.PrinterConfig.ToPage  =current_record;

				// ask about printer
				if (a_with_dialog) {
					printDialog1 = new PrintDialog();
					printDialog1.Document=xl.PrintDoc;
					printDialog1.PrinterSettings=xl.PrinterConfig;
					printDialog1.AllowSomePages=false;
					DialogResult result = printDialog1.ShowDialog();
					if (result != DialogResult.OK)
						return;
				}
				xl.print_page=current_record;
				xl.print_diff=0;
				xl.Data=dt;
				xl.PrintDoc.Print();
			}
		}

		/// <summary>
		/// print_page, set just before Print or preview, is overwritten here with -1 when printing
		/// begins.
		/// </summary>
		private void pd_BeginPrint(object sender, PrintEventArgs e)
		{
			xl.print_page=-1;
		}

		/// <summary>
		/// The dialog is given the layout's own settings objects, so changes made in it hold for
		/// later prints and previews.
		/// </summary>
		private void f_page_setup_Click(object sender, System.EventArgs e)
		{
			pageSetupDialog1 = new PageSetupDialog();
			pageSetupDialog1.PageSettings=xl.PageSetup;
			pageSetupDialog1.PrinterSettings=xl.PrinterConfig;
			pageSetupDialog1.Document=xl.PrintDoc;
			pageSetupDialog1.ShowNetwork=true;
			pageSetupDialog1.ShowDialog();
		}

		/// <summary>
		/// Dispatches on the button Tag. The zoom button has no branch here, because its drop-down
		/// menu items do the zooming. New clears rows but keeps columns, so the blank record gets
		/// one empty cell per column.
		/// </summary>
		private void main_toolBar_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			if (e.Button.Tag.ToString()=="print")
				// print all records
				print_all(false);
			else
			if (e.Button.Tag.ToString()=="preview")
				print_preview();
			else
			if (e.Button.Tag.ToString()=="save")
				d_save_Click(sender, e);
			else
			if (e.Button.Tag.ToString()=="new") {
				dt.Clear();
				init_form();
			}
			else
			if (e.Button.Tag.ToString()=="load")
				do_load();
		}

		private void f_print_Click(object sender, System.EventArgs e)
		{
			print_all(true);
		}

		private void v_print_preview_Click(object sender, System.EventArgs e)
		{
			print_preview();
		}

		/// <summary>
		/// Like print, this limits the range to the current record's row index, and hands dt to the
		/// layout before the preview renders pages from it.
		/// </summary>
		private void print_preview()
		{
			if (xl.bmorig!=null) {
				// save everything first
				save_record();

				PrintPreviewForm pp=new PrintPreviewForm();

				pp.PreviewControl.Document=xl.PrintDoc;

				// print only the current record
				xl.PrinterConfig.FromPage=current_record;
				xl.PrinterConfig.ToPage  =current_record;
				xl.print_page=current_record;
				xl.print_diff=0;
				xl.Data=dt;
				pp.ShowDialog();
			}
		}

		private void m_try_Click(object sender, System.EventArgs e)
		{
			print_preview();
		}

		/// <summary>
		/// Each item's from_form copies its control's state into the item; save_record runs this
		/// before reading field text.
		/// </summary>
		private void form_to_xl()
		{
			// make sure all form values have been
			// transferred to xl
			foreach (iitem it in xl.xitems)
				it.from_form();
		}

		private void h_about_Click(object sender, System.EventArgs e)
		{
			AboutForm frm=new AboutForm();
			frm.ShowDialog();
		}

		private void h_help_Click(object sender, System.EventArgs e)
		{
			Utils.show_help("quaradorviewer.htm");
		}

		private void d_save_Click(object sender, System.EventArgs e)
		{
			if (csv_file == "" && !choose_file())
				return;
			do_save();
		}

		/// <summary>
		/// Only picks the name. OverwritePrompt is off and save_csv opens with FileMode.Create, so
		/// an existing file chosen here is replaced without asking. On cancel, csv_file keeps its
		/// old value.
		/// </summary>
		private bool choose_file()
		{
			saveFileDialog1.Title = "Specify output CSV file";
			saveFileDialog1.Filter = "Comma Delimited text file (*.csv)|*.csv";
			saveFileDialog1.OverwritePrompt = false;

			if (saveFileDialog1.ShowDialog() == DialogResult.OK) {
				csv_file = saveFileDialog1.FileName;
				return true;
			} else
				return false;
		}

		private void d_saveas_Click(object sender, System.EventArgs e)
		{
			if (!choose_file())
				return;
			do_save();
		}

		/// <summary>
		/// csv_changed is cleared only if the write succeeds, so a failed save still prompts on
		/// close.
		/// </summary>
		private void do_save()
		{
			save_record();
			if (save_csv(csv_file)) csv_changed=false;
		}

		private void d_new_Click(object sender, System.EventArgs e)
		{
			dt.Clear();
			init_form();
		}

		private void d_load_Click(object sender, System.EventArgs e)
		{
			do_load();
		}

		private void do_load()
		{
			// prompt for input file; the records are kept until one is chosen
			openFileDialog1.Multiselect = false;
			openFileDialog1.Title = "Select Comma Delimited file";
			openFileDialog1.Filter = "Comma Delimited Files (*.CSV)|*.csv";

			if (openFileDialog1.ShowDialog()== DialogResult.OK) {
				csv_file=openFileDialog1.FileName;
				if (! load_csv(csv_file)) {
					Utils.ShowOk("'"+csv_file+"' is not a valid CSV file");
					csv_file="";
				} else
					csv_loaded=true;
			}
		}

		/// <summary>
		/// Parses each line into fields and widens dt whenever a line has more fields than there
		/// are columns. Earlier, shorter rows then hold DBNull in the new columns. Existing rows
		/// are cleared first, but columns are kept.
		/// </summary>
		private bool load_csv(string fn_in)
		{
			dt.Clear();

			int i;
			// load the whole CSV file
			FileStream sr_input_stream=new FileStream(fn_in,FileMode.Open,FileAccess.Read);
			StreamReader sr_input = new StreamReader(sr_input_stream, System.Text.Encoding.Default);
			string line;

			// These are tried in order on the rest of the line. rx1 takes a quoted field followed
			// by a comma, rx2 a last quoted field, rx3 an unquoted field up to the first comma,
			// and rx4 strips quotes from a last field. For example "a,b",c,"d" gives a,b then c
			// then d, because the lazy quoted match stops at the first quote that is followed by a
			// comma.
			Regex rx1=new Regex("^\\\"(.*?)\\\"\\,(.*)$");
			Regex rx2=new Regex("^\\\"(.*?)\\\"$");
			Regex rx3=new Regex("^(.*?)\\,(.*?)$");
			Regex rx4=new Regex("^\\\"(.*?)\\\"$");
			Match mc;

			ArrayList al=new ArrayList();

			while ( (line=sr_input.ReadLine())!=null) {
				// Each pass takes one field off the front of line, and the loop ends once the last
				// field is taken. An empty line yields one empty field, and x, yields x and an
				// empty field.
				for ( ; ; ) {
				mc=rx1.Match(line);
				if (mc.Success) {
					al.Add(mc.Groups[1].ToString());
					line=mc.Groups[2].ToString();
				} else {
				mc=rx2.Match(line);
				if (mc.Success) {
					al.Add(mc.Groups[1].ToString());
					break;
				} else {
				mc=rx3.Match(line);
				if (mc.Success) {
					al.Add(mc.Groups[1].ToString());
					line=mc.Groups[2].ToString();
				} else {
				mc=rx4.Match(line);
				if (mc.Success)
					line=mc.Groups[1].ToString();
				al.Add(line);
				break;
				}}}}
				// Columns are added before the row, so every field has a cell.
				for (i=dt.Columns.Count;i<al.Count;i++)
					dt.Columns.Add("", System.Type.GetType("System.String"), "");
				dt.Rows.Add((string[])al.ToArray(typeof(string)));
				al.Clear();
			}
			sr_input.Close();
			sr_input_stream.Close();
			// After a load the view starts at the first data row, skipping the header if the box
			// is ticked.
			current_record=(c_firstline.Checked) ? 1 : 0;
			populate_listbox();
			update_l_records();
			show_current_record();
			return true;
		}

		/// <summary>
		/// Writes every row, header row included, as one line. Non-null values are wrapped in
		/// double quotes and null or DBNull cells are left empty, so a row of a, DBNull, c becomes
		/// "a",,"c". Errors are shown and return false, and the writer and stream are closed either
		/// way.
		/// </summary>
		private bool save_csv(string fn_out)
		{
			FileStream fs_stream = null;
			StreamWriter sw_output = null;

			try {
				fs_stream=new FileStream(fn_out, FileMode.Create, FileAccess.Write);
				sw_output = new StreamWriter(fs_stream, System.Text.Encoding.Default);

				int i;
				string csv, comma;
				// output each row as CSV
				foreach( DataRow r in dt.Rows) {
					csv="";
					comma="";
					for (i=0;i<r.ItemArray.Length;i++) {
						if (r.ItemArray[i]==null ||
							r.ItemArray[i].Equals(DBNull.Value))
							csv+=comma;
						else
							csv+=comma+"\""+r.ItemArray[i].ToString()+"\"";
						comma=",";
					}
					sw_output.WriteLine(csv);
				}
			} catch (System.Exception) {
				Utils.ShowOk("Cannot save to file '"+fn_out+"'");
				return false;
			} finally {
				if (sw_output != null)
					sw_output.Close();
                		if (fs_stream != null)
                    			fs_stream.Close();
			}
			return true;
		}

		/// <summary>
		/// The list index equals the column index, which x_DragDrop stores as a field's xorder.
		/// With a header row, its cells give the names and empty cells fall back to a 1-based name,
		/// so a header of Name, DBNull lists Name and Column 2.
		/// </summary>
		private void populate_listbox()
		{
			int i;
			l_columns.Items.Clear();
			if (c_firstline.Checked && dt.Rows.Count>0)
				for (i=1;i<=dt.Columns.Count;i++)
					if (dt.Rows[0][i-1]!=null && !dt.Rows[0][i-1].Equals(DBNull.Value))
						l_columns.Items.Add(dt.Rows[0][i-1].ToString());
					else
						l_columns.Items.Add("Column "+i);
			else
				for (i=1;i<=dt.Columns.Count;i++)
					l_columns.Items.Add("Column "+i);
		}

		/// <summary>
		/// Each command moves within the data rows and stops at the ends. For example, with 5 rows
		/// and a header, first_record is 1 and last_record is 4, so rprev at 1 stays at 1. Delete
		/// never removes the only data row and blanks the fields instead. Deleting the last of
		/// several rows moves back one, so deleting row 4 of 5 leaves 4 rows with record 3 shown.
		/// </summary>
		private void navigate(string cmd)
		{

			// n&b: these are global positions, ranging from
			// 0 to dt.Rows.Count-1
			// the local position depends on "first line is
			// header" checkbox
			int first_record=(c_firstline.Checked) ? 1 : 0;	// lowest record
			int last_record =dt.Rows.Count-1;			// highest record
			// An empty table still gives last_record 0, so moves land on row 0.
			if (last_record<0)
				last_record=0;

			// make sure current record is saved up
			save_record();

			if (cmd=="rfirst")
				current_record=first_record;
			else if (cmd=="rprev") {
				current_record--;
				if (current_record<first_record)
					current_record=first_record;
			} else if (cmd=="rnext") {
				current_record++;
				if (current_record>last_record)
					current_record=last_record;
			} else if (cmd=="rlast")
				current_record=last_record;
			else if (cmd=="radd") {
				new_record();
				// new record is added to the end
				current_record=dt.Rows.Count-1;
				// An added record counts as data to save, so closing prompts even if no file was
				// loaded.
				csv_loaded=true;
			} else if (cmd=="rdel") {
				if (last_record<=first_record) {
					current_record=last_record;
					// Only the fields are blanked; save_record on the next move writes the blanks
					// into this row.
					clear();
				} else {
					dt.Rows.RemoveAt(current_record);

					// prevent out of range at the very end
					if (current_record>dt.Rows.Count-1)
						current_record=dt.Rows.Count-1;
				}
			} else
				return;

			update_l_records();
			show_current_record();
		}

		private void r_toolBar_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			navigate(e.Button.Tag.ToString());
		}

		/// <summary>
		/// Ticking the box turns row 0 into the header. If that was the only row, a blank data row
		/// is added and shown so there is always a record to edit: one row becomes two, with record
		/// 1 on screen. Unticking keeps the current index, so row 0 becomes a data record again.
		/// </summary>
		private void c_firstline_CheckedChanged(object sender, System.EventArgs e)
		{
			bool status_change = false;

			// make sure dt is up-to-date
			save_record();

			// if this is the only record,
			// create a new blank one
			// and make sure navigation status is updated
			if (c_firstline.Checked
			 && (dt.Rows.Count==1)) {
			 	new_record();
			 	current_record=1;
			 	clear();
			 	
				status_change = true;
			}

			// first line was 0, change it to 1
			if (c_firstline.Checked
			 && (current_record==0)) {
				current_record=1;
				status_change = true;
			}

			// repopulate listbox if column headings are in
			// use, or not
			populate_listbox();

			// just in case the number of records has decreased
			// hence current record is now too big
			if (current_record>0 && current_record>=dt.Rows.Count)
				current_record=dt.Rows.Count-1;

			// update_l_records
			update_l_records();

			// show data for new record
			if (status_change)
				show_current_record();
			else
				show_nav();
		}

		/// <summary>
		/// The selected index is dragged as text; with nothing selected it is -1, which unmaps a
		/// field when dropped.
		/// </summary>
		private void l_columns_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// make sure current record is saved up
			save_record();

			// show/hide the data
			index_changed();

			// begin drag 'n' drop
			l_columns.DoDragDrop(l_columns.SelectedIndex.ToString(),DragDropEffects.Link);
		}

		/// <summary>
		/// Only text boxes accept the drop, and their Tag is the xfield set in add_to_panel. Text
		/// that is not a number gives xorder -1, which leaves the field unmapped. The new mapping
		/// marks the layout for saving on close, and index_changed refreshes the highlight and
		/// values.
		/// </summary>
		private void x_DragDrop(object sender, System.Windows.Forms.DragEventArgs e) {

			string s = e.Data.GetData(DataFormats.Text).ToString();
			if (sender.GetType()==typeof(TextBox)) {
				try {
					TextBox tb=(TextBox)sender;
					xfield tf=(xfield)tb.Tag;
					try {
						tf.xorder=int.Parse(s);
					} catch (System.Exception) {
						tf.xorder=-1;
					}
				} catch (System.Exception)
				{}
				index_changed();
				xl_changed=true;
                	}
		}

		private void x_DragEnter(object sender, System.Windows.Forms.DragEventArgs e) {
			// get_data
			if (e.Data.GetDataPresent(DataFormats.Text))
				e.Effect = DragDropEffects.Link;
			else
				e.Effect = DragDropEffects.None;
		}

		/// <summary>
		/// Keeps dt in step as the user types. The new text goes into the current row and is copied
		/// into every other field mapped to the same column, so repeated fields show the same
		/// value. Errors are ignored, and the data is marked changed either way.
		/// </summary>
		private void x_TextChanged(object sender, EventArgs e)
		{
			try {
				TextBox tb=(TextBox)sender;
				xfield tf=(xfield)tb.Tag;

				tf.text=tb.Text;

				if (tf.xorder>=0) {
					// save change into dt
					dt.Rows[current_record][tf.xorder]=tf.text;

					// use it in every control with the same index
					foreach (iitem o in xl.xitems)
					if (o.get_xtype()==2) {
						xfield df=(xfield)o;
						if (df.xorder==tf.xorder) {
							df.text=tf.text;
							df.xcontrol.Text=tf.text;
						}
					}
				}
			} catch (System.Exception)
			{}

			// mark csv for saving (only controls with .xorder!=-1
			// are really saved, but we don't care)
			csv_changed=true;
		}

		// change of list box index for field mapping
		private void l_columns_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			save_record();
			index_changed();
		}

		/// <summary>
		/// Fields mapped to the selected column are tinted and all others set to white. The current
		/// row is then shown again, so remapped fields pick up their new values.
		/// </summary>
		private void index_changed()
		{
			// change the background color of all controls
				foreach (iitem o in xl.xitems)
				if (o.get_xtype()==2) {
					xfield tf=(xfield)o;
					if (tf.xorder==l_columns.SelectedIndex) {
						tf.xcontrol.BackColor=System.Drawing.Color.AntiqueWhite;
					}
					else
						tf.xcontrol.BackColor=System.Drawing.Color.White;
				}
			show_current_record();
		}

		private void l_columns_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			index_changed();
		}

		/// <summary>
		/// Copies the current row into each mapped field whose column exists, and null or DBNull
		/// cells show as empty. Fields with xorder out of range keep their text.
		/// </summary>
		private void show_current_record()
		{
			if (current_record>=0 && current_record<dt.Rows.Count) {
				foreach (iitem o in xl.xitems)
				if (o.get_xtype()==2) {
					xfield tf=(xfield)o;
					if (tf.xorder>=0 && tf.xorder<dt.Columns.Count)
						if (dt.Rows[current_record][tf.xorder]!=null &&
							!dt.Rows[current_record][tf.xorder].Equals(DBNull.Value))
							tf.xcontrol.Text=tf.text=dt.Rows[current_record][tf.xorder].ToString();
						else
							tf.xcontrol.Text=tf.text="";
				}
			}
			show_nav();
		}

		/// <summary>
		/// Counts data rows only: with 5 rows, a header and current_record 1, this shows Record 1
		/// of 4.
		/// </summary>
		private void update_l_records()
		{
			// first record when c_firstline is checked is 1
			int skip=((c_firstline.Checked) ? 1 : 0);
			// last record:
			int tot=dt.Rows.Count-skip;
			if (tot==0)
				l_records.Text="No data";
			else
				l_records.Text="Record "+(1+current_record-skip)+" of "+tot;
		}

		/// <summary>
		/// The counterpart of show_current_record. It runs before any move, print, zoom or save so
		/// typed text reaches dt. It leaves dt alone when current_record is outside the rows, and
		/// it marks data changed on every call.
		/// </summary>
		private void save_record()
		{
			form_to_xl();

			if (current_record>=0 && current_record<dt.Rows.Count)
				foreach (iitem o in xl.xitems)
				if (o.get_xtype()==2) {
					xfield tf=(xfield)o;
					if (tf.xorder>=0 && tf.xorder<dt.Columns.Count)
						dt.Rows[current_record][tf.xorder]=tf.xcontrol.Text;
				}

			// mark data for changing
			csv_changed=true;
		}

		/// <summary>
		/// Adds a row holding an empty string for each current column.
		/// </summary>
		private void new_record()
		{
			int i;
			string[] strings=new string[dt.Columns.Count];
			for (i=0;i<dt.Columns.Count;i++)
				strings[i]="";
			dt.Rows.Add(strings);
		}

		/// <summary>
		/// Makes enough columns for the mappings: a highest xorder of 3 gives 4 columns. If
		/// max_xorder is -1 or less, fields are numbered 0, 1, 2 and so on in layout order, and
		/// that many columns are made.
		/// </summary>
		private void autocreate_columns()
		{
			int i,j;

			// add fields up to maximum xorder
			j=xl.max_xorder();
			if (j>-1)
				j++;
			else {
				// each unused iitem rns to the next column
				j=0;
				foreach (iitem x in xl.xitems)
					if (x.get_xtype()==2) {
						x.xorder=j;
						j++;
					}
			}
			for (i=0;i<j;i++)
				dt.Columns.Add();
		}

		private void clear()
		{
			foreach (iitem o in xl.xitems)
			if (o.get_xtype()==2) {
				xfield tf=(xfield)o;
				tf.text="";
				tf.xcontrol.Text="";
			}
		}

		/// <summary>
		/// Layout mappings are saved without asking. Data is saved only after confirmation, and
		/// only if a file was loaded or a record added and something changed.
		/// </summary>
		private void view_form_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if (xl_changed)
				Utils.save_layout(xl, xl.path);
			if (csv_loaded && csv_changed && Utils.mb_ok_cancel("Save Data?"))
				d_save_Click(sender,e);
		}

		private void v_first_Click(object sender, System.EventArgs e)
		{
			navigate("rfirst");
		}

		private void v_prev_Click(object sender, System.EventArgs e)
		{
			navigate("rprev");
		}

		private void v_next_Click(object sender, System.EventArgs e)
		{
			navigate("rnext");
		}

		private void v_last_Click(object sender, System.EventArgs e)
		{
			navigate("rlast");
		}

		private void v_add_Click(object sender, System.EventArgs e)
		{
			navigate("radd");
		}

		private void v_del_Click(object sender, System.EventArgs e)
		{
			navigate("rdel");
		}

		private void f_printall_Click(object sender, System.EventArgs e)
		{
			print_all(true);
		}

		/// <summary>
		/// Prints each data record as one page. With 5 rows and a header, skip is 1, giving pages 1
		/// to 4 and print_diff 0; without a header it gives pages 1 to 5 and print_diff -1. The
		/// dialog allows choosing some pages from that range.
		/// </summary>
		private void print_all(bool a_with_dialog)
		{
			if (xl.bmorig!=null) {

				// first record when c_firstline is checked is 1
				int skip=((c_firstline.Checked) ? 1 : 0);
				// last record:
				int last=dt.Rows.Count-skip;

				// print all records
				xl.PrinterConfig.FromPage=1;
				xl.PrinterConfig.ToPage  =last;

				// save everything first
				save_record();

				// ask about printer
				if (a_with_dialog) {
					printDialog1 = new PrintDialog();
					printDialog1.Document=xl.PrintDoc;
					printDialog1.PrinterSettings=xl.PrinterConfig;
					printDialog1.AllowSomePages=true;
					DialogResult result = printDialog1.ShowDialog();
					if (result != DialogResult.OK)
						return;
				}
				// print all pages
				xl.print_page=-1;
				xl.print_diff=skip-1;
				xl.Data=dt;
				// with Fit to Page on, printed at the scale that the preview shows
				xl.calc_scale();
				xl.PrintDoc.Print();

				// restore state before storing
				xl.FillFieldsFromRow(current_record);
			}
		}

		/// <summary>
		/// Back moves are enabled only above the first data row and forward moves only below the
		/// last row, in both the toolbar and the menu; add and delete stay enabled.
		/// </summary>
		private void show_nav()
		{
			// first record when c_firstline is checked is 1
			int skip=((c_firstline.Checked) ? 1 : 0);
			int tot=dt.Rows.Count;
			bool up=(current_record>skip);
			bool down=(current_record<tot-1);
			b_rfirst.Enabled=up;
			b_rprev.Enabled=up;
			b_rnext.Enabled=down;
			b_rlast.Enabled=down;
			v_first.Enabled=up;
			v_prev.Enabled=up;
			v_next.Enabled=down;
			v_last.Enabled=down;
		}

		private void h_register_Click(object sender, System.EventArgs e)
		{
			xl.register();
		}

		private void h_adv_Click(object sender, System.EventArgs e)
		{
			Utils.show_help("quaradorviewera.htm");
		}

		/// <summary>
		/// Toggles the option kept in Utils.CurrentOptions and shows it as a check mark on the menu
		/// item.
		/// </summary>
		private void f_print_bg_Click(object sender, System.EventArgs e)
		{
			Utils.CurrentOptions.xl.PrintBackground=!Utils.CurrentOptions.xl.PrintBackground;
			ShowPrintBG();
		}

		private void ShowPrintBG()
		{
			f_print_bg.Checked=Utils.CurrentOptions.xl.PrintBackground;
		}
	}
}
