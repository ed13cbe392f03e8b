/*
 * Hosts the editor window of a form designer, where field and label rectangles are placed over a
 * background image and then saved, printed, exported or opened in a separate viewer program. The
 * layout itself, with its items, bitmaps, zoom and print settings, lives in
 * Utils.CurrentOptions.xl, and the undo history lives in Utils.CurrentOptions.undo; the window
 * keeps only the tool mode, the drag state and the changed and image_changed flags. Mouse handlers
 * turn screen pixels into unzoomed image coordinates, hit-test items, and move, resize, create or
 * rubber-band select them, while set_pg keeps the property grid and align tools in step with the
 * selection. Toolbar buttons and menu items route to shared methods such as layout_new,
 * layout_save, apply_zoom and print. Scanning installs the form as a message filter until TWAIN
 * reports a transfer or a close, and the scanned picture is then imported like a background file.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using fenberia;
using TwainLib;

namespace quarador
{
	/// <summary>
	/// Summary description for Quarador.
	/// </summary>
	public class Quarador : System.Windows.Forms.Form, IMessageFilter
	{
		/// <summary>
		/// True only while the form is registered with Application.AddMessageFilter for a scan.
		/// f_aquire_twain_Click sets it and EndingScan clears it, so the filter is added and
		/// removed once each.
		/// </summary>
		private bool msgfilter;
		/// <summary>
		/// Holds the bitmap from the latest TWAIN transfer. It is cleared before each acquire and
		/// set in PreFilterMessage when a picture arrives.
		/// </summary>
		private Bitmap acquired_bmp;

		/// <summary>
		/// Created lazily by init_twain. Every TWAIN entry point, including PreFilterMessage, calls
		/// init_twain before it touches this field.
		/// </summary>
		private Twain tw = null;

		/// <summary>
		/// The TWAIN wrapper is created once, on first use. It needs the form's Handle, so it can
		/// only be created after the window exists.
		/// </summary>
		private void init_twain() {
			if (tw != null) return;

			tw = new Twain();
			tw.Init(Handle);
			
			// Below 15 bits per pixel the program exits.
			if (Twain.ScreenBitDepth < 15) {
				MessageBox.Show ("Need high/true-color video mode!","Screen Bit Depth", MessageBoxButtons.OK,MessageBoxIcon.Information);
				Application.Exit();
			}
		}
		/// <summary>
		/// Finished aquiring from the scanner
		/// </summary>
		private void EndingScan() {
			// This undoes the scan setup only if it was done: it removes the filter, re-enables
			// the form and brings it to the front.
			if (msgfilter) {
				Application.RemoveMessageFilter(this);
				msgfilter = false;
				Enabled = true;
				Activate();
			}
		}

		/// <summary>
		/// Shows either the whole layout or the one selected item. set_pg, unselect and
		/// invalidate_undo choose which object it edits.
		/// </summary>
		private System.Windows.Forms.PropertyGrid pg;
		/// <summary>
		/// Current tool, as the toolbar tags and mouse handlers show: 'N' moves and resizes, 'F'
		/// places an editable field, 'L' places a static label.
		/// </summary>
		public char mode {
			get { return m_mode;}
			set {
				m_mode = value;
				// Only 'N', 'F' and 'L' update the toolbar. Any other value is stored but leaves
				// the buttons as they were.
				switch (m_mode) {
					case 'N':
						b_pointer.Pushed = true;
						b_field.Pushed=false;
						b_label.Pushed=false;
						break;
					case 'F':
						b_pointer.Pushed = false;
						b_field.Pushed=true;
						b_label.Pushed=false;
						break;
					case 'L':
						b_pointer.Pushed = false;
						b_field.Pushed=false;
						b_label.Pushed=true;
						break;
				}
			}
		}
		/// <summary>
		/// Starts at 'N', so the pointer tool is active when the window opens.
		/// </summary>
		char m_mode = 'N';
		/// <summary>
		/// Set by edits, by naming a layout and by importing a background. check_changes offers to
		/// save while it is true, and layout_save and init_form clear it.
		/// </summary>
		bool changed = false;
		/// <summary>
		/// Tells layout_save to write the background image file as well as the layout. Rotation and
		/// the text alignment buttons set it; layout_save and init_form clear it.
		/// </summary>
		bool image_changed = false;


		/// <summary>
		/// Path of the last background file chosen in background_select, kept for the error message
		/// when the import fails.
		/// </summary>
		private string fn;
		/// <summary>
		/// True from a press on an item, or the creation of a new one, until the button is
		/// released. While it is set, MouseMove passes positions to do_move.
		/// </summary>
		bool capture = false;
		/// <summary>
		/// True while a rubber band is dragged from empty space in pointer mode. MouseMove then
		/// calls do_select, and Paint draws the band.
		/// </summary>
		bool selecting = false;
		/// <summary>
		/// Fixed corner of the rubber band, in unzoomed image coordinates.
		/// </summary>
		int s_x0;
		int s_y0;
		/// <summary>
		/// Hit code from iitem.check for the grabbed spot; a negative value means no hit. do_move
		/// switches on it to decide between moving the item and dragging one corner or edge.
		/// </summary>
		int c_type;
		/// <summary>
		/// Last pointer position in image coordinates. do_move measures each step from it, and
		/// do_select uses it as the band's moving corner.
		/// </summary>
		int m_x0,m_y0;
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem menuItem4;
		private System.Windows.Forms.MenuItem menuItem12;
		private System.Windows.Forms.PageSetupDialog pageSetupDialog1;
		private System.Windows.Forms.Splitter splitter1;
		private System.Windows.Forms.MenuItem l_new;
		private System.Windows.Forms.OpenFileDialog openImageDialog;
		private System.Windows.Forms.Panel tool_panel;
		private System.Windows.Forms.Panel img_panel;
		private System.Windows.Forms.ToolBarButton b_new;
		private System.Windows.Forms.ToolBarButton b_load;
		private System.Windows.Forms.ToolBarButton b_save;
		private System.Windows.Forms.ImageList tb_imageList;
		private System.Windows.Forms.ToolBar main_toolBar;
		private System.Windows.Forms.ToolBar align_toolBar;
		private System.Windows.Forms.ToolBarButton b_zoom;
		private System.Windows.Forms.ContextMenu zoom_menu;
		private System.Windows.Forms.MenuItem z_150;
		private System.Windows.Forms.MenuItem z_125;
		private System.Windows.Forms.MenuItem z_100;
		private System.Windows.Forms.MenuItem z_50;
		private System.Windows.Forms.MenuItem z_10;
		private System.Windows.Forms.MenuItem z_75;
		private System.Windows.Forms.MenuItem z_25;
		private System.Windows.Forms.Panel toolbar_panel;
		private System.Windows.Forms.Splitter splitter2;
		private System.Windows.Forms.Splitter splitter3;
		private System.Windows.Forms.Panel property_panel;
		private System.Windows.Forms.MenuItem l_background;
		private System.Windows.Forms.MenuItem l_load;
		private System.Windows.Forms.MenuItem l_save;
		private System.Windows.Forms.MenuItem l_save_as;
		private System.Windows.Forms.PictureBox img;
		private System.Windows.Forms.ToolBarButton b_separator;
		private System.Windows.Forms.ToolBarButton b_pointer;
		private System.Windows.Forms.ToolBarButton b_label;
		private System.Windows.Forms.ToolBarButton b_field;
		private System.Windows.Forms.MenuItem menuItem5;
		private System.Windows.Forms.MenuItem e_delete;
		private System.Windows.Forms.MenuItem f_exit;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.Windows.Forms.MenuItem v_preview;
		private System.Windows.Forms.MenuItem p_print;
		private System.Windows.Forms.MenuItem p_preview;
		private System.Windows.Forms.MenuItem p_setup;
		private System.Windows.Forms.MenuItem menuItem3;
		private System.Windows.Forms.ToolBarButton b_run;
		private System.Windows.Forms.ToolBarButton b_separator_2;
		private System.Windows.Forms.PrintDialog printDialog1;
		private System.Windows.Forms.ToolBarButton b_separator_3;
		private System.Windows.Forms.ToolBarButton b_print;
		private System.Windows.Forms.ToolBarButton b_preview;
		private System.Windows.Forms.MenuItem m_export;
		private System.Windows.Forms.SaveFileDialog ExportDialog;
		private System.Windows.Forms.MenuItem h_about;
		private System.Windows.Forms.MenuItem h_help;
		private System.Windows.Forms.ToolBarButton b_cw;
		private System.Windows.Forms.ToolBarButton b_ccw;
		private System.Windows.Forms.MenuItem e_cw;
		private System.Windows.Forms.MenuItem e_ccw;
		private System.Windows.Forms.MenuItem menuItem8;
		private System.Windows.Forms.ToolBarButton b_separator_4;
		private System.Windows.Forms.ToolBarButton b_separator_5;
		private System.Windows.Forms.ImageList tb2_imageList;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ToolBarButton b_ar;
		private System.Windows.Forms.ToolBarButton b_al;
		private System.Windows.Forms.ToolBarButton b_at;
		private System.Windows.Forms.ToolBarButton b_ab;
		private System.Windows.Forms.ToolBarButton b_sw;
		private System.Windows.Forms.ToolBarButton b_sn;
		private System.Windows.Forms.ToolBarButton b_sh;
		private System.Windows.Forms.Panel align_panel;
		private System.Windows.Forms.MenuItem menuItem7;
		private System.Windows.Forms.MenuItem e_al;
		private System.Windows.Forms.MenuItem e_ar;
		private System.Windows.Forms.MenuItem e_at;
		private System.Windows.Forms.MenuItem e_ab;
		private System.Windows.Forms.MenuItem menuItem14;
		private System.Windows.Forms.MenuItem e_sw;
		private System.Windows.Forms.MenuItem e_sn;
		private System.Windows.Forms.MenuItem e_sh;
		private System.Windows.Forms.MenuItem e_sl;
		private System.Windows.Forms.MenuItem menuItem9;
		private System.Windows.Forms.MenuItem h_register;
		private System.Windows.Forms.MenuItem menuItem6;
		private System.Windows.Forms.MenuItem h_adv;
		private System.Windows.Forms.MenuItem e_undo;
		private System.Windows.Forms.MenuItem e_redo;
		private System.Windows.Forms.MenuItem menuItem13;
		private System.Windows.Forms.ToolBarButton b_undo;
		private System.Windows.Forms.ToolBarButton b_redo;
		private System.Windows.Forms.ToolBarButton b_separator_6;
		private System.Windows.Forms.MenuItem r_export_pdf;
		private System.Windows.Forms.ToolBarButton b_tleft;
		private System.Windows.Forms.ToolBarButton b_tcenter;
		private System.Windows.Forms.ToolBarButton b_tright;
		private System.Windows.Forms.ToolBarButton b_pdf;
		private System.Windows.Forms.ToolBarButton b_separator_7;
		private System.Windows.Forms.ToolBarButton b_separator_9;
		private System.Windows.Forms.MenuItem menuItem10;
		private System.Windows.Forms.MenuItem menuItem15;
		private System.Windows.Forms.MenuItem f_aquire_twain;
		private System.Windows.Forms.MenuItem f_export_layout;
		private System.Windows.Forms.MenuItem f_export_pdf;
		private System.Windows.Forms.MenuItem f_import;
		private System.Windows.Forms.MenuItem f_select_twain;
		private System.Windows.Forms.ToolBarButton b_sl;

		/// <summary>
		/// Only builds the controls. Utils setup, the layout reset and the status check wait for
		/// Quarador_Load.
		/// </summary>
		public Quarador()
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
			// The designer container holds the image lists created with it, so disposing it
			// releases them too.
			if( disposing )
			{
				if(components != null)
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
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Quarador));
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.l_new = new System.Windows.Forms.MenuItem();
            this.l_load = new System.Windows.Forms.MenuItem();
            this.l_save = new System.Windows.Forms.MenuItem();
            this.l_save_as = new System.Windows.Forms.MenuItem();
            this.l_background = new System.Windows.Forms.MenuItem();
            this.menuItem3 = new System.Windows.Forms.MenuItem();
            this.f_import = new System.Windows.Forms.MenuItem();
            this.f_select_twain = new System.Windows.Forms.MenuItem();
            this.f_aquire_twain = new System.Windows.Forms.MenuItem();
            this.menuItem15 = new System.Windows.Forms.MenuItem();
            this.f_export_layout = new System.Windows.Forms.MenuItem();
            this.f_export_pdf = new System.Windows.Forms.MenuItem();
            this.menuItem10 = new System.Windows.Forms.MenuItem();
            this.p_setup = new System.Windows.Forms.MenuItem();
            this.p_preview = new System.Windows.Forms.MenuItem();
            this.p_print = new System.Windows.Forms.MenuItem();
            this.menuItem5 = new System.Windows.Forms.MenuItem();
            this.f_exit = new System.Windows.Forms.MenuItem();
            this.menuItem4 = new System.Windows.Forms.MenuItem();
            this.e_undo = new System.Windows.Forms.MenuItem();
            this.e_redo = new System.Windows.Forms.MenuItem();
            this.menuItem14 = new System.Windows.Forms.MenuItem();
            this.e_delete = new System.Windows.Forms.MenuItem();
            this.menuItem13 = new System.Windows.Forms.MenuItem();
            this.e_cw = new System.Windows.Forms.MenuItem();
            this.e_ccw = new System.Windows.Forms.MenuItem();
            this.menuItem8 = new System.Windows.Forms.MenuItem();
            this.e_al = new System.Windows.Forms.MenuItem();
            this.e_ar = new System.Windows.Forms.MenuItem();
            this.e_at = new System.Windows.Forms.MenuItem();
            this.e_ab = new System.Windows.Forms.MenuItem();
            this.menuItem7 = new System.Windows.Forms.MenuItem();
            this.e_sw = new System.Windows.Forms.MenuItem();
            this.e_sn = new System.Windows.Forms.MenuItem();
            this.e_sh = new System.Windows.Forms.MenuItem();
            this.e_sl = new System.Windows.Forms.MenuItem();
            this.menuItem2 = new System.Windows.Forms.MenuItem();
            this.v_preview = new System.Windows.Forms.MenuItem();
            this.menuItem6 = new System.Windows.Forms.MenuItem();
            this.m_export = new System.Windows.Forms.MenuItem();
            this.r_export_pdf = new System.Windows.Forms.MenuItem();
            this.menuItem12 = new System.Windows.Forms.MenuItem();
            this.h_help = new System.Windows.Forms.MenuItem();
            this.h_adv = new System.Windows.Forms.MenuItem();
            this.h_about = new System.Windows.Forms.MenuItem();
            this.menuItem9 = new System.Windows.Forms.MenuItem();
            this.h_register = new System.Windows.Forms.MenuItem();
            this.pageSetupDialog1 = new System.Windows.Forms.PageSetupDialog();
            this.tool_panel = new System.Windows.Forms.Panel();
            this.property_panel = new System.Windows.Forms.Panel();
            this.pg = new System.Windows.Forms.PropertyGrid();
            this.splitter2 = new System.Windows.Forms.Splitter();
            this.align_panel = new System.Windows.Forms.Panel();
            this.align_toolBar = new System.Windows.Forms.ToolBar();
            this.b_al = new System.Windows.Forms.ToolBarButton();
            this.b_ar = new System.Windows.Forms.ToolBarButton();
            this.b_at = new System.Windows.Forms.ToolBarButton();
            this.b_ab = new System.Windows.Forms.ToolBarButton();
            this.b_separator_5 = new System.Windows.Forms.ToolBarButton();
            this.b_sw = new System.Windows.Forms.ToolBarButton();
            this.b_sn = new System.Windows.Forms.ToolBarButton();
            this.b_sh = new System.Windows.Forms.ToolBarButton();
            this.b_sl = new System.Windows.Forms.ToolBarButton();
            this.tb2_imageList = new System.Windows.Forms.ImageList(this.components);
            this.splitter3 = new System.Windows.Forms.Splitter();
            this.toolbar_panel = new System.Windows.Forms.Panel();
            this.main_toolBar = new System.Windows.Forms.ToolBar();
            this.b_new = new System.Windows.Forms.ToolBarButton();
            this.b_load = new System.Windows.Forms.ToolBarButton();
            this.b_save = new System.Windows.Forms.ToolBarButton();
            this.b_zoom = new System.Windows.Forms.ToolBarButton();
            this.zoom_menu = new System.Windows.Forms.ContextMenu();
            this.z_150 = new System.Windows.Forms.MenuItem();
            this.z_125 = new System.Windows.Forms.MenuItem();
            this.z_100 = new System.Windows.Forms.MenuItem();
            this.z_75 = new System.Windows.Forms.MenuItem();
            this.z_50 = new System.Windows.Forms.MenuItem();
            this.z_25 = new System.Windows.Forms.MenuItem();
            this.z_10 = new System.Windows.Forms.MenuItem();
            this.b_separator = new System.Windows.Forms.ToolBarButton();
            this.b_preview = new System.Windows.Forms.ToolBarButton();
            this.b_print = new System.Windows.Forms.ToolBarButton();
            this.b_separator_3 = new System.Windows.Forms.ToolBarButton();
            this.b_run = new System.Windows.Forms.ToolBarButton();
            this.b_separator_2 = new System.Windows.Forms.ToolBarButton();
            this.b_pointer = new System.Windows.Forms.ToolBarButton();
            this.b_field = new System.Windows.Forms.ToolBarButton();
            this.b_label = new System.Windows.Forms.ToolBarButton();
            this.b_separator_4 = new System.Windows.Forms.ToolBarButton();
            this.b_tleft = new System.Windows.Forms.ToolBarButton();
            this.b_tcenter = new System.Windows.Forms.ToolBarButton();
            this.b_tright = new System.Windows.Forms.ToolBarButton();
            this.b_separator_7 = new System.Windows.Forms.ToolBarButton();
            this.b_pdf = new System.Windows.Forms.ToolBarButton();
            this.b_separator_9 = new System.Windows.Forms.ToolBarButton();
            this.b_undo = new System.Windows.Forms.ToolBarButton();
            this.b_redo = new System.Windows.Forms.ToolBarButton();
            this.b_separator_6 = new System.Windows.Forms.ToolBarButton();
            this.b_cw = new System.Windows.Forms.ToolBarButton();
            this.b_ccw = new System.Windows.Forms.ToolBarButton();
            this.tb_imageList = new System.Windows.Forms.ImageList(this.components);
            this.splitter1 = new System.Windows.Forms.Splitter();
            this.img_panel = new System.Windows.Forms.Panel();
            this.img = new System.Windows.Forms.PictureBox();
            this.openImageDialog = new System.Windows.Forms.OpenFileDialog();
            this.printDialog1 = new System.Windows.Forms.PrintDialog();
            this.ExportDialog = new System.Windows.Forms.SaveFileDialog();
            this.tool_panel.SuspendLayout();
            this.property_panel.SuspendLayout();
            this.align_panel.SuspendLayout();
            this.toolbar_panel.SuspendLayout();
            this.img_panel.SuspendLayout();
            this.SuspendLayout();
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItem1,
            this.menuItem4,
            this.menuItem2,
            this.menuItem12});
            // 
            // menuItem1
            // 
            this.menuItem1.Index = 0;
            this.menuItem1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.l_new,
            this.l_load,
            this.l_save,
            this.l_save_as,
            this.l_background,
            this.menuItem3,
            this.f_import,
            this.menuItem15,
            this.menuItem10,
            this.p_setup,
            this.p_preview,
            this.p_print,
            this.menuItem5,
            this.f_exit});
            this.menuItem1.Text = "File";
            // 
            // l_new
            // 
            this.l_new.Index = 0;
            this.l_new.Text = "New...";
            this.l_new.Click += new System.EventHandler(this.l_new_Click);
            // 
            // l_load
            // 
            this.l_load.Index = 1;
            this.l_load.Shortcut = System.Windows.Forms.Shortcut.F3;
            this.l_load.Text = "Load...";
            this.l_load.Click += new System.EventHandler(this.l_load_Click);
            // 
            // l_save
            // 
            this.l_save.Index = 2;
            this.l_save.Shortcut = System.Windows.Forms.Shortcut.CtrlS;
            this.l_save.Text = "Save";
            this.l_save.Click += new System.EventHandler(this.l_save_Click);
            // 
            // l_save_as
            // 
            this.l_save_as.Index = 3;
            this.l_save_as.Text = "Save As...";
            this.l_save_as.Click += new System.EventHandler(this.l_save_as_Click);
            // 
            // l_background
            // 
            this.l_background.Index = 4;
            this.l_background.Text = "Background...";
            this.l_background.Click += new System.EventHandler(this.l_background_Click);
            // 
            // menuItem3
            // 
            this.menuItem3.Index = 5;
            this.menuItem3.Text = "-";
            // 
            // f_import
            // 
            this.f_import.Index = 6;
            this.f_import.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.f_select_twain,
            this.f_aquire_twain});
            this.f_import.Text = "Import";
            // 
            // f_select_twain
            // 
            this.f_select_twain.Index = 0;
            this.f_select_twain.Text = "Select TWAIN source...";
            this.f_select_twain.Click += new System.EventHandler(this.f_select_twain_Click);
            // 
            // f_aquire_twain
            // 
            this.f_aquire_twain.Index = 1;
            this.f_aquire_twain.Text = "Acquire TWAIN image";
            this.f_aquire_twain.Click += new System.EventHandler(this.f_aquire_twain_Click);
            // 
            // menuItem15
            // 
            this.menuItem15.Index = 7;
            this.menuItem15.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.f_export_layout,
            this.f_export_pdf});
            this.menuItem15.Text = "Export";
            // 
            // f_export_layout
            // 
            this.f_export_layout.Index = 0;
            this.f_export_layout.Text = "Runnable Layout...";
            this.f_export_layout.Click += new System.EventHandler(this.f_export_layout_Click);
            // 
            // f_export_pdf
            // 
            this.f_export_pdf.Index = 1;
            this.f_export_pdf.Text = "PDF form...";
            this.f_export_pdf.Click += new System.EventHandler(this.f_export_pdf_Click);
            // 
            // menuItem10
            // 
            this.menuItem10.Index = 8;
            this.menuItem10.Text = "-";
            // 
            // p_setup
            // 
            this.p_setup.Index = 9;
            this.p_setup.Text = "Page Setup...";
            this.p_setup.Click += new System.EventHandler(this.p_setup_Click);
            // 
            // p_preview
            // 
            this.p_preview.Index = 10;
            this.p_preview.Text = "Print Preview";
            this.p_preview.Click += new System.EventHandler(this.p_preview_Click);
            // 
            // p_print
            // 
            this.p_print.Index = 11;
            this.p_print.Shortcut = System.Windows.Forms.Shortcut.CtrlP;
            this.p_print.Text = "Print...";
            this.p_print.Click += new System.EventHandler(this.p_print_Click);
            // 
            // menuItem5
            // 
            this.menuItem5.Index = 12;
            this.menuItem5.Text = "-";
            // 
            // f_exit
            // 
            this.f_exit.Index = 13;
            this.f_exit.Shortcut = System.Windows.Forms.Shortcut.AltF4;
            this.f_exit.Text = "Exit";
            this.f_exit.Click += new System.EventHandler(this.f_exit_Click);
            // 
            // menuItem4
            // 
            this.menuItem4.Index = 1;
            this.menuItem4.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.e_undo,
            this.e_redo,
            this.menuItem14,
            this.e_delete,
            this.menuItem13,
            this.e_cw,
            this.e_ccw,
            this.menuItem8,
            this.e_al,
            this.e_ar,
            this.e_at,
            this.e_ab,
            this.menuItem7,
            this.e_sw,
            this.e_sn,
            this.e_sh,
            this.e_sl});
            this.menuItem4.Text = "Edit";
            // 
            // e_undo
            // 
            this.e_undo.Index = 0;
            this.e_undo.Shortcut = System.Windows.Forms.Shortcut.CtrlZ;
            this.e_undo.Text = "Undo";
            this.e_undo.Click += new System.EventHandler(this.e_undo_Click);
            // 
            // e_redo
            // 
            this.e_redo.Index = 1;
            this.e_redo.Shortcut = System.Windows.Forms.Shortcut.CtrlY;
            this.e_redo.Text = "Redo";
            this.e_redo.Click += new System.EventHandler(this.e_redo_Click);
            // 
            // menuItem14
            // 
            this.menuItem14.Index = 2;
            this.menuItem14.Text = "-";
            // 
            // e_delete
            // 
            this.e_delete.Index = 3;
            this.e_delete.Shortcut = System.Windows.Forms.Shortcut.Del;
            this.e_delete.Text = "Delete";
            this.e_delete.Click += new System.EventHandler(this.e_delete_Click);
            // 
            // menuItem13
            // 
            this.menuItem13.Index = 4;
            this.menuItem13.Text = "-";
            // 
            // e_cw
            // 
            this.e_cw.Index = 5;
            this.e_cw.Text = "Rotate Right";
            this.e_cw.Click += new System.EventHandler(this.e_cw_Click);
            // 
            // e_ccw
            // 
            this.e_ccw.Index = 6;
            this.e_ccw.Text = "Rotate Left";
            this.e_ccw.Click += new System.EventHandler(this.e_ccw_Click);
            // 
            // menuItem8
            // 
            this.menuItem8.Index = 7;
            this.menuItem8.Text = "-";
            // 
            // e_al
            // 
            this.e_al.Index = 8;
            this.e_al.Text = "Align to Left";
            this.e_al.Click += new System.EventHandler(this.e_al_Click);
            // 
            // e_ar
            // 
            this.e_ar.Index = 9;
            this.e_ar.Text = "Align to Right";
            this.e_ar.Click += new System.EventHandler(this.e_ar_Click);
            // 
            // e_at
            // 
            this.e_at.Index = 10;
            this.e_at.Text = "Aligh to Top";
            this.e_at.Click += new System.EventHandler(this.e_at_Click);
            // 
            // e_ab
            // 
            this.e_ab.Index = 11;
            this.e_ab.Text = "Align to Bottom";
            this.e_ab.Click += new System.EventHandler(this.e_ab_Click);
            // 
            // menuItem7
            // 
            this.menuItem7.Index = 12;
            this.menuItem7.Text = "-";
            // 
            // e_sw
            // 
            this.e_sw.Index = 13;
            this.e_sw.Text = "Size to Wide";
            this.e_sw.Click += new System.EventHandler(this.e_sw_Click);
            // 
            // e_sn
            // 
            this.e_sn.Index = 14;
            this.e_sn.Text = "Size to Narrow";
            this.e_sn.Click += new System.EventHandler(this.e_sn_Click);
            // 
            // e_sh
            // 
            this.e_sh.Index = 15;
            this.e_sh.Text = "Size to High";
            this.e_sh.Click += new System.EventHandler(this.e_sh_Click);
            // 
            // e_sl
            // 
            this.e_sl.Index = 16;
            this.e_sl.Text = "Size to Low";
            this.e_sl.Click += new System.EventHandler(this.e_sl_Click);
            // 
            // menuItem2
            // 
            this.menuItem2.Index = 2;
            this.menuItem2.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.v_preview,
            this.menuItem6,
            this.m_export,
            this.r_export_pdf});
            this.menuItem2.Text = "Fill";
            // 
            // v_preview
            // 
            this.v_preview.Index = 0;
            this.v_preview.Shortcut = System.Windows.Forms.Shortcut.F5;
            this.v_preview.Text = "Save and Fill";
            this.v_preview.Click += new System.EventHandler(this.v_preview_Click);
            // 
            // menuItem6
            // 
            this.menuItem6.Index = 1;
            this.menuItem6.Shortcut = System.Windows.Forms.Shortcut.F6;
            this.menuItem6.Text = "Save and Fill in Gartalia Form Viewer Lite";
            this.menuItem6.Click += new System.EventHandler(this.menuItem6_Click_1);
            // 
            // m_export
            // 
            this.m_export.Index = 2;
            this.m_export.Text = "Export Runnable Layout...";
            this.m_export.Click += new System.EventHandler(this.m_export_Click);
            // 
            // r_export_pdf
            // 
            this.r_export_pdf.Index = 3;
            this.r_export_pdf.Text = "Export to PDF";
            this.r_export_pdf.Click += new System.EventHandler(this.r_export_pdf_Click);
            // 
            // menuItem12
            // 
            this.menuItem12.Index = 3;
            this.menuItem12.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.h_help,
            this.h_adv,
            this.h_about,
            this.menuItem9,
            this.h_register});
            this.menuItem12.Text = "Help";
            // 
            // h_help
            // 
            this.h_help.Index = 0;
            this.h_help.Shortcut = System.Windows.Forms.Shortcut.F1;
            this.h_help.Text = "Gartalia Form Designer Help";
            this.h_help.Click += new System.EventHandler(this.h_help_Click);
            // 
            // h_adv
            // 
            this.h_adv.Index = 1;
            this.h_adv.Text = "Gartalia Form Designed Advanced Topics";
            this.h_adv.Click += new System.EventHandler(this.h_adv_Click);
            // 
            // h_about
            // 
            this.h_about.Index = 2;
            this.h_about.Text = "About";
            this.h_about.Click += new System.EventHandler(this.h_about_Click);
            // 
            // menuItem9
            // 
            this.menuItem9.Index = 3;
            this.menuItem9.Text = "-";
            // 
            // h_register
            // 
            this.h_register.Index = 4;
            this.h_register.Text = "Register";
            this.h_register.Click += new System.EventHandler(this.h_register_Click);
            // 
            // tool_panel
            // 
            this.tool_panel.BackColor = System.Drawing.SystemColors.Control;
            this.tool_panel.Controls.Add(this.property_panel);
            this.tool_panel.Controls.Add(this.splitter2);
            this.tool_panel.Controls.Add(this.align_panel);
            this.tool_panel.Controls.Add(this.splitter3);
            this.tool_panel.Controls.Add(this.toolbar_panel);
            this.tool_panel.Dock = System.Windows.Forms.DockStyle.Left;
            this.tool_panel.Location = new System.Drawing.Point(0, 0);
            this.tool_panel.Name = "tool_panel";
            this.tool_panel.Size = new System.Drawing.Size(192, 405);
            this.tool_panel.TabIndex = 0;
            // 
            // property_panel
            // 
            this.property_panel.Controls.Add(this.pg);
            this.property_panel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.property_panel.Location = new System.Drawing.Point(0, 129);
            this.property_panel.Name = "property_panel";
            this.property_panel.Size = new System.Drawing.Size(192, 276);
            this.property_panel.TabIndex = 3;
            // 
            // pg
            // 
            this.pg.CommandsVisibleIfAvailable = true;
            this.pg.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pg.LargeButtons = false;
            this.pg.LineColor = System.Drawing.SystemColors.ScrollBar;
            this.pg.Location = new System.Drawing.Point(0, 0);
            this.pg.Name = "pg";
            this.pg.Size = new System.Drawing.Size(192, 276);
            this.pg.TabIndex = 1;
            this.pg.Text = "Properties";
            this.pg.ViewBackColor = System.Drawing.SystemColors.Window;
            this.pg.ViewForeColor = System.Drawing.SystemColors.WindowText;
            this.pg.Click += new System.EventHandler(this.pg_Click);
            this.pg.KeyUp += new System.Windows.Forms.KeyEventHandler(this.property_changed);
            this.pg.PropertyValueChanged += new System.Windows.Forms.PropertyValueChangedEventHandler(this.pg_PropertyValueChanged);
            this.pg.SelectedGridItemChanged += new System.Windows.Forms.SelectedGridItemChangedEventHandler(this.property_changed_2);
            // 
            // splitter2
            // 
            this.splitter2.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.splitter2.Dock = System.Windows.Forms.DockStyle.Top;
            this.splitter2.Location = new System.Drawing.Point(0, 126);
            this.splitter2.Name = "splitter2";
            this.splitter2.Size = new System.Drawing.Size(192, 3);
            this.splitter2.TabIndex = 2;
            this.splitter2.TabStop = false;
            // 
            // align_panel
            // 
            this.align_panel.Controls.Add(this.align_toolBar);
            this.align_panel.Dock = System.Windows.Forms.DockStyle.Top;
            this.align_panel.DockPadding.Bottom = 3;
            this.align_panel.Location = new System.Drawing.Point(0, 93);
            this.align_panel.Name = "align_panel";
            this.align_panel.Size = new System.Drawing.Size(192, 33);
            this.align_panel.TabIndex = 4;
            // 
            // align_toolBar
            // 
            this.align_toolBar.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
            this.b_al,
            this.b_ar,
            this.b_at,
            this.b_ab,
            this.b_separator_5,
            this.b_sw,
            this.b_sn,
            this.b_sh,
            this.b_sl});
            this.align_toolBar.ButtonSize = new System.Drawing.Size(23, 23);
            // Docked to the top: under Mono a toolbar docked to fill its panel resizes itself without end
            this.align_toolBar.Dock = System.Windows.Forms.DockStyle.Top;
            this.align_toolBar.DropDownArrows = true;
            this.align_toolBar.ImageList = this.tb2_imageList;
            this.align_toolBar.Location = new System.Drawing.Point(0, 0);
            this.align_toolBar.Name = "align_toolBar";
            this.align_toolBar.ShowToolTips = true;
            this.align_toolBar.Size = new System.Drawing.Size(192, 29);
            this.align_toolBar.TabIndex = 0;
            this.align_toolBar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.align_toolBar_ButtonClick);
            // 
            // b_al
            // 
            this.b_al.Enabled = false;
            this.b_al.ImageIndex = 0;
            this.b_al.Tag = "al";
            this.b_al.ToolTipText = "Align to Left";
            // 
            // b_ar
            // 
            this.b_ar.Enabled = false;
            this.b_ar.ImageIndex = 1;
            this.b_ar.Tag = "ar";
            this.b_ar.ToolTipText = "Align to Right";
            // 
            // b_at
            // 
            this.b_at.Enabled = false;
            this.b_at.ImageIndex = 2;
            this.b_at.Tag = "at";
            this.b_at.ToolTipText = "Align to Top";
            // 
            // b_ab
            // 
            this.b_ab.Enabled = false;
            this.b_ab.ImageIndex = 3;
            this.b_ab.Tag = "ab";
            this.b_ab.ToolTipText = "Align to Bottom";
            // 
            // b_separator_5
            // 
            this.b_separator_5.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            // 
            // b_sw
            // 
            this.b_sw.Enabled = false;
            this.b_sw.ImageIndex = 4;
            this.b_sw.Tag = "sw";
            this.b_sw.ToolTipText = "Size to Wide";
            // 
            // b_sn
            // 
            this.b_sn.Enabled = false;
            this.b_sn.ImageIndex = 5;
            this.b_sn.Tag = "sn";
            this.b_sn.ToolTipText = "Size to Narrow";
            // 
            // b_sh
            // 
            this.b_sh.Enabled = false;
            this.b_sh.ImageIndex = 6;
            this.b_sh.Tag = "sh";
            this.b_sh.ToolTipText = "Size to High";
            // 
            // b_sl
            // 
            this.b_sl.Enabled = false;
            this.b_sl.ImageIndex = 7;
            this.b_sl.Tag = "sl";
            this.b_sl.ToolTipText = "Size to Low";
            // 
            // tb2_imageList
            // 
            this.tb2_imageList.ImageSize = new System.Drawing.Size(16, 16);
            this.tb2_imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("tb2_imageList.ImageStream")));
            this.tb2_imageList.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // splitter3
            // 
            this.splitter3.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.splitter3.Dock = System.Windows.Forms.DockStyle.Top;
            this.splitter3.Location = new System.Drawing.Point(0, 90);
            this.splitter3.Name = "splitter3";
            this.splitter3.Size = new System.Drawing.Size(192, 3);
            this.splitter3.TabIndex = 2;
            this.splitter3.TabStop = false;
            // 
            // toolbar_panel
            // 
            this.toolbar_panel.Controls.Add(this.main_toolBar);
            this.toolbar_panel.Dock = System.Windows.Forms.DockStyle.Top;
            this.toolbar_panel.DockPadding.Bottom = 3;
            this.toolbar_panel.Location = new System.Drawing.Point(0, 0);
            this.toolbar_panel.Name = "toolbar_panel";
            this.toolbar_panel.Size = new System.Drawing.Size(192, 90);
            this.toolbar_panel.TabIndex = 1;
            // 
            // main_toolBar
            // 
            this.main_toolBar.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
            this.b_new,
            this.b_load,
            this.b_save,
            this.b_zoom,
            this.b_separator,
            this.b_preview,
            this.b_print,
            this.b_separator_3,
            this.b_run,
            this.b_separator_2,
            this.b_pointer,
            this.b_field,
            this.b_label,
            this.b_separator_4,
            this.b_tleft,
            this.b_tcenter,
            this.b_tright,
            this.b_separator_7,
            this.b_pdf,
            this.b_separator_9,
            this.b_undo,
            this.b_redo,
            this.b_separator_6,
            this.b_cw,
            this.b_ccw});
            this.main_toolBar.ButtonSize = new System.Drawing.Size(23, 23);
            // Docked to the top: under Mono a toolbar docked to fill its panel resizes itself without end
            this.main_toolBar.Dock = System.Windows.Forms.DockStyle.Top;
            this.main_toolBar.DropDownArrows = true;
            this.main_toolBar.ImageList = this.tb_imageList;
            this.main_toolBar.Location = new System.Drawing.Point(0, 0);
            this.main_toolBar.Name = "main_toolBar";
            this.main_toolBar.ShowToolTips = true;
            this.main_toolBar.Size = new System.Drawing.Size(192, 121);
            this.main_toolBar.TabIndex = 0;
            this.main_toolBar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.main_toolBar_ButtonClick);
            // 
            // b_new
            // 
            this.b_new.ImageIndex = 0;
            this.b_new.Tag = "new";
            this.b_new.ToolTipText = "New Layout";
            // 
            // b_load
            // 
            this.b_load.ImageIndex = 1;
            this.b_load.Tag = "load";
            this.b_load.ToolTipText = "Load Layout";
            // 
            // b_save
            // 
            this.b_save.ImageIndex = 2;
            this.b_save.Tag = "save";
            this.b_save.ToolTipText = "Save Layout";
            // 
            // b_zoom
            // 
            this.b_zoom.DropDownMenu = this.zoom_menu;
            this.b_zoom.ImageIndex = 6;
            this.b_zoom.Style = System.Windows.Forms.ToolBarButtonStyle.DropDownButton;
            this.b_zoom.Tag = "zoom";
            this.b_zoom.ToolTipText = "Zoom Layout";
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
            this.zoom_menu.Popup += new System.EventHandler(this.zoom_menu_Popup);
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
            // b_separator
            // 
            this.b_separator.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            // 
            // b_preview
            // 
            this.b_preview.ImageIndex = 16;
            this.b_preview.Tag = "preview";
            this.b_preview.ToolTipText = "Print Preview";
            // 
            // b_print
            // 
            this.b_print.ImageIndex = 15;
            this.b_print.Tag = "print";
            this.b_print.ToolTipText = "Print";
            // 
            // b_separator_3
            // 
            this.b_separator_3.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            // 
            // b_run
            // 
            this.b_run.ImageIndex = 14;
            this.b_run.Tag = "run";
            this.b_run.ToolTipText = "Save and Run Layout";
            // 
            // b_separator_2
            // 
            this.b_separator_2.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            // 
            // b_pointer
            // 
            this.b_pointer.ImageIndex = 11;
            this.b_pointer.Tag = "pointer";
            this.b_pointer.ToolTipText = "Move and resize items";
            // 
            // b_field
            // 
            this.b_field.ImageIndex = 12;
            this.b_field.Tag = "field";
            this.b_field.ToolTipText = "Add Editable Field";
            // 
            // b_label
            // 
            this.b_label.ImageIndex = 13;
            this.b_label.Tag = "label";
            this.b_label.ToolTipText = "Add Static Label";
            // 
            // b_separator_4
            // 
            this.b_separator_4.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            // 
            // b_tleft
            // 
            this.b_tleft.ImageIndex = 21;
            this.b_tleft.Tag = "tleft";
            this.b_tleft.ToolTipText = "Text Align Left";
            // 
            // b_tcenter
            // 
            this.b_tcenter.ImageIndex = 22;
            this.b_tcenter.Tag = "tcenter";
            this.b_tcenter.ToolTipText = "Text Align Center";
            // 
            // b_tright
            // 
            this.b_tright.ImageIndex = 23;
            this.b_tright.Tag = "tright";
            this.b_tright.ToolTipText = "Text Align Right";
            // 
            // b_separator_7
            // 
            this.b_separator_7.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            // 
            // b_pdf
            // 
            this.b_pdf.ImageIndex = 24;
            this.b_pdf.Tag = "pdf";
            this.b_pdf.ToolTipText = "Export to PDF";
            // 
            // b_separator_9
            // 
            this.b_separator_9.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            // 
            // b_undo
            // 
            this.b_undo.ImageIndex = 19;
            this.b_undo.Tag = "undo";
            this.b_undo.ToolTipText = "undo";
            // 
            // b_redo
            // 
            this.b_redo.ImageIndex = 20;
            this.b_redo.Tag = "redo";
            this.b_redo.ToolTipText = "Redo";
            // 
            // b_separator_6
            // 
            this.b_separator_6.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            // 
            // b_cw
            // 
            this.b_cw.ImageIndex = 17;
            this.b_cw.Tag = "cw";
            this.b_cw.ToolTipText = "Rotate Right (CW)";
            // 
            // b_ccw
            // 
            this.b_ccw.ImageIndex = 18;
            this.b_ccw.Tag = "ccw";
            this.b_ccw.ToolTipText = "Rotate Left (CCW)";
            // 
            // tb_imageList
            // 
            this.tb_imageList.ImageSize = new System.Drawing.Size(16, 16);
            this.tb_imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("tb_imageList.ImageStream")));
            this.tb_imageList.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // splitter1
            // 
            this.splitter1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.splitter1.Location = new System.Drawing.Point(192, 0);
            this.splitter1.Name = "splitter1";
            this.splitter1.Size = new System.Drawing.Size(3, 405);
            this.splitter1.TabIndex = 1;
            this.splitter1.TabStop = false;
            // 
            // img_panel
            // 
            this.img_panel.BackColor = System.Drawing.SystemColors.Control;
            this.img_panel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.img_panel.Controls.Add(this.img);
            this.img_panel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.img_panel.Location = new System.Drawing.Point(195, 0);
            this.img_panel.Name = "img_panel";
            this.img_panel.Size = new System.Drawing.Size(549, 405);
            this.img_panel.TabIndex = 2;
            // 
            // img
            // 
            this.img.Dock = System.Windows.Forms.DockStyle.Fill;
            this.img.Location = new System.Drawing.Point(0, 0);
            this.img.Name = "img";
            this.img.Size = new System.Drawing.Size(547, 403);
            this.img.TabIndex = 0;
            this.img.TabStop = false;
            this.img.Paint += new System.Windows.Forms.PaintEventHandler(this.img_Paint);
            this.img.DragDrop += new System.Windows.Forms.DragEventHandler(this.img_panel_DragDrop);
            this.img.MouseUp += new System.Windows.Forms.MouseEventHandler(this.img_panel_MouseUp);
            this.img.MouseMove += new System.Windows.Forms.MouseEventHandler(this.img_panel_MouseMove);
            this.img.MouseDown += new System.Windows.Forms.MouseEventHandler(this.img_panel_MouseDown);
            // 
            // ExportDialog
            // 
            this.ExportDialog.FileName = "layout";
            // 
            // Quarador
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(744, 405);
            this.Controls.Add(this.img_panel);
            this.Controls.Add(this.splitter1);
            this.Controls.Add(this.tool_panel);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Menu = this.mainMenu1;
            this.Name = "Quarador";
            this.Text = "Gartalia Form";
            this.Closing += new System.ComponentModel.CancelEventHandler(this.Quarador_Closing);
            this.Load += new System.EventHandler(this.Quarador_Load);
            this.tool_panel.ResumeLayout(false);
            this.property_panel.ResumeLayout(false);
            this.align_panel.ResumeLayout(false);
            this.toolbar_panel.ResumeLayout(false);
            this.img_panel.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		#endregion


		/// <summary>
		/// Windows Forms common dialogs need the UI thread to run in a single-threaded apartment.
		/// </summary>
		[STAThread]
		static void Main()
		{
			// Runs the message loop until the main window closes or Application.Exit is called.
			Application.Run(new Quarador());
		}
		/// <summary>
		/// Opens a page setup dialog on a fresh, blank PrintDocument, so nothing chosen here
		/// reaches the layout's own print settings. p_setup_Click is the handler bound to the
		/// layout.
		/// </summary>
		private void menuItem14_Click(object sender, System.EventArgs e)
		{
			pageSetupDialog1 = new PageSetupDialog();
			pageSetupDialog1.Document = new System.Drawing.Printing.PrintDocument();
			pageSetupDialog1.ShowDialog();
		}

		private void l_new_Click(object sender, System.EventArgs e)
		{
			// Same path as the New toolbar button.
			layout_new();
		}
		
		private void init_form()
		{
			// Puts the editor back to an empty, unnamed layout. Every other handler tests for an
			// empty xname to decide that no form is open, and null bitmaps make the mouse handlers
			// and Paint do nothing.
			Utils.CurrentOptions.xl.bmorig = null;
			Utils.CurrentOptions.xl.ZoomedImage = null;
			Utils.CurrentOptions.xl.xname = "";
			image_changed = false;

			// create layout folder if not exists
			if (!Directory.Exists(Utils.datapath)) {
				Utils.ShowOk("Cannot find Layout folder. It is recommended to re-install the Gartalia Form");
				// If the folder cannot be created either, the program exits, since layouts and
				// images are stored there.
				try {
					Directory.CreateDirectory(Utils.datapath);
				} catch (Exception) {
					Utils.ShowOk("Cannot create layout folder "+Utils.datapath);
					Application.Exit();
				}
			}

			// Only the items are cleared. Settings such as ZoomPercent and the print settings stay
			// with the layout object.
			Utils.CurrentOptions.xl.xitems.Clear();
			// The zoom icon shows the layout's stored zoom, which init_form leaves as it is.
			zoom_to_toolbar(Utils.CurrentOptions.xl.ZoomPercent);
			
			// Pointer tool, no pending changes and an empty selection, so the grid shows the
			// layout.
			mode = 'N';
			changed = false;
			unselect();
			
			// One handler, which prints the layout of the moment: Undo and Redo put a copy that
			// shares this document in its place.
			Utils.CurrentOptions.xl.PrintDoc.PrintPage -= new System.Drawing.Printing.PrintPageEventHandler(pd_PrintPage);
			Utils.CurrentOptions.xl.PrintDoc.PrintPage += new System.Drawing.Printing.PrintPageEventHandler(pd_PrintPage);
			// Printer name and page settings are taken from the layout, so printing and preview
			// follow whatever the layout stores.
			Utils.CurrentOptions.xl.PrintDoc.PrinterSettings.PrinterName = Utils.CurrentOptions.xl.PrinterConfig.PrinterName;
			Utils.CurrentOptions.xl.PrintDoc.DefaultPageSettings = Utils.CurrentOptions.xl.PageSetup;

			// Done last, so a status that closes the window still takes effect after a reset.
			check_status ();
		}

		/// <summary>
		/// Forwards each page to the layout, read from Utils.CurrentOptions.xl at print time, so
		/// whatever layout is current at that moment is rendered.
		/// </summary>
		private void pd_PrintPage(object sender, System.Drawing.Printing.PrintPageEventArgs e)
		{
			Utils.CurrentOptions.xl.pd_PrintPage(sender, e);
		}

		private bool import_image (string a_fn) 
		{
			// Copies an image file into the data folder as <xname>.img and loads it as the
			// background. It returns false when the file fails test_image_file, or when the copy
			// or load throws; in that case the bitmaps, HasBackground and any earlier .img file
			// are put back.
			if (!Utils.test_image_file (a_fn)) return false;

	       	// The current bitmaps, background file and flag are kept so they can be put back if
	       	// the new image cannot be copied or loaded.
	       	Bitmap bmzoom = Utils.CurrentOptions.xl.ZoomedImage;
			Bitmap bmorig = Utils.CurrentOptions.xl.bmorig;
			bool bg = Utils.CurrentOptions.xl.HasBackground;
			byte[] old_img = null;
			try {
				// Both bitmaps are cleared before the copy. The catch block puts the saved ones
				// back.
				Utils.CurrentOptions.xl.ZoomedImage	=
				Utils.CurrentOptions.xl.bmorig	= null;

				// The earlier copy is read into memory before it is deleted, so the catch block
				// can write it back byte for byte.
				if (File.Exists (Utils.datapath+"/"+Utils.CurrentOptions.xl.xname+".img")) {
					old_img = File.ReadAllBytes (Utils.datapath+"/"+Utils.CurrentOptions.xl.xname+".img");
					File.Delete (Utils.datapath+"/"+Utils.CurrentOptions.xl.xname+".img");
				}
				FileAttributes fa = File.GetAttributes (a_fn);
		
				if ((fa | FileAttributes.ReadOnly) != 0) {
					fa = FileAttributes.Archive;
					// The background is copied into the data folder as <name>.img, replacing any
					// earlier copy. It is then set to Archive so a read-only source does not yield
					// a read-only copy.
					File.Copy (a_fn, Utils.datapath+"/"+Utils.CurrentOptions.xl.xname+".img", true);
					File.SetAttributes (Utils.datapath+"/"+Utils.CurrentOptions.xl.xname+".img", fa);
				}
				else File.Copy (a_fn, Utils.datapath+"/"+Utils.CurrentOptions.xl.xname+".img");

				// HasBackground is set before load_image runs. The catch block returns it to its
				// earlier value if loading fails.
				Utils.CurrentOptions.xl.HasBackground = true;
				// A load failure is turned into an exception so the restore path in the catch
				// block runs.
				if (!Utils.CurrentOptions.xl.load_image (img_panel)) {
					img.Invalidate();
					throw new Exception();
				}
				Utils.CurrentOptions.xl.HasBackground = true;
			} 
			catch (Exception) {
				Utils.CurrentOptions.xl.bmorig	= bmorig;
				Utils.CurrentOptions.xl.ZoomedImage	= bmzoom;
				Utils.CurrentOptions.xl.HasBackground = bg;
				if (old_img != null) File.WriteAllBytes (Utils.datapath+"/"+Utils.CurrentOptions.xl.xname+".img", old_img);
				return false;
			}
			return true;
		}

		private void main_toolBar_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			// Dispatches on the Tag string that InitializeComponent gives each button. Separators
			// and the zoom button, whose percentages come from its drop-down menu, match no branch
			// and do nothing.
			if (e.Button.Tag.ToString() == "new") layout_new ();

			else if (e.Button.Tag.ToString() == "load")  layout_load ();

			else if (e.Button.Tag.ToString() == "save") layout_save();

			else if (e.Button.Tag.ToString() == "pointer") {
				// The pointer tool keeps the current selection. The field and label tools clear
				// it, so the item they create becomes the only selected one.
				mode = 'N';
				invalidate();
			}

			else if (e.Button.Tag.ToString() == "field") {
				mode = 'F';
				unselect();
				invalidate();
			}

			else if (e.Button.Tag.ToString() == "label") {
				mode = 'L';
				unselect();
				invalidate();
			}

			else if (e.Button.Tag.ToString() == "print") print(false);		

			else if (e.Button.Tag.ToString() == "preview") print_preview();		

			else if (e.Button.Tag.ToString() == "run") save_and_run ();		

			else if (e.Button.Tag.ToString() == "cw") { // rotate right
				Utils.CurrentOptions.xl.rotate_cw (img_panel);
				img.Invalidate ();
				image_changed = true;
				changed = true;
				// Rotating replaces the image, so the undo history is dropped and undo never steps
				// back across an image change.
				Utils.CurrentOptions.undo.Clear();
			}

			else if (e.Button.Tag.ToString() == "ccw") { // rotate left
				Utils.CurrentOptions.xl.rotate_ccw (img_panel);
				img.Invalidate ();
				image_changed = true;
				changed = true;
				Utils.CurrentOptions.undo.Clear();
			}

			else if (e.Button.Tag.ToString() == "undo") e_undo_Click (sender,e);

			else if (e.Button.Tag.ToString() == "redo") e_redo_Click (sender,e);

			else if (e.Button.Tag.ToString() == "tleft") {

				// Alignment is handed to the layout. Both flags are set, so the next save writes
				// the image file as well as the layout.
				Utils.CurrentOptions.xl.set_align(HorizontalAlignment.Left);
				img.Invalidate ();
				image_changed = true;
				changed = true;
			}

			else if (e.Button.Tag.ToString() == "tright") {

				Utils.CurrentOptions.xl.set_align(HorizontalAlignment.Right);
				img.Invalidate ();
				image_changed = true;
				changed = true;
			}

			else if (e.Button.Tag.ToString() == "tcenter") {

				Utils.CurrentOptions.xl.set_align(HorizontalAlignment.Center);
				img.Invalidate ();
				image_changed = true;
				changed = true;
			}

			else if (e.Button.Tag.ToString() == "pdf")  r_export_pdf_Click (sender,e);
		}

		private void layout_new () {
			// Unsaved changes are offered for saving before init_form, because init_form clears
			// the changed flag.
			check_changes();

			init_form();
			// Cancelling the name dialog leaves the freshly reset, unnamed form.
			if (!layout_name()) return;
		
			// If no background is chosen, the form is reset again, which also clears the layout
			// name.
			if (!background_select()) init_form();
			check_status ();

			// The history starts from a single snapshot of the fresh layout.
			Utils.CurrentOptions.undo.Clear();
			Utils.CurrentOptions.undo.Save();
		}

		private void layout_load () {
			check_changes();
			init_form();
			// LoadForm returns the chosen layout name in xname when it closes with OK.
			LoadForm f = new LoadForm();
			f.ShowDialog();
			
			if (f.DialogResult == DialogResult.OK) {
				Utils.load_layout(f.xname);
				// An image is loaded only for layouts that have a background. Zoom is applied
				// afterwards so the bitmap and item view match the stored zoom.
				if (Utils.CurrentOptions.xl.HasBackground && Utils.CurrentOptions.xl.load_image (img_panel)) img.Invalidate();
				apply_zoom (Utils.CurrentOptions.xl.ZoomPercent);
			}
	       	// The status check and grid update run whether or not a layout was chosen.
	       	check_status ();
			// Nothing is selected after init_form, so the grid shows the layout object.
			set_pg (); 
			
			// Loading, like New, starts the history over with one snapshot.
			Utils.CurrentOptions.undo.Clear();
			Utils.CurrentOptions.undo.Save();
		}
		
		private void check_status () {
			// A status above 2 calls expired() first. Any status above 2 or below 0 closes the
			// main window, once the message loop runs: under Mono a form closed from its own Load
			// ends in an exception.
			if (Utils.CurrentOptions.xl.status > 2) Utils.CurrentOptions.xl.expired();
			if (Utils.CurrentOptions.xl.status > 2 || Utils.CurrentOptions.xl.status < 0) BeginInvoke(new MethodInvoker(Close));
		}
		
		private void layout_save () {
			// An empty xname means no form is open, so there is no name to save under.
			if (Utils.CurrentOptions.xl.xname == "") Utils.ShowOk ("Please create or load a form");
			else {
				// The layout is written through Utils on every save. The image file is written
				// only when image_changed is set.
				Utils.save_layout (Utils.CurrentOptions.xl);
				
				if (image_changed) Utils.CurrentOptions.xl.save_image ();
				changed = false;
				image_changed = false;
			}
		}
		private bool background_select () {
			// Returns true only when a layout name exists, a file was picked and import_image
			// accepted it. A missing name is asked for first. Cancelling that dialog, or the file
			// dialog, returns false.
			if (Utils.CurrentOptions.xl.xname == "" && !layout_name()) return false;
			openImageDialog.Multiselect = false;
			openImageDialog.Title = "Select Image file"; 
			openImageDialog.Filter = "Image Files(*.BMP;*.JPG;*.JPEG;*.GIF,*.PNG,*.TIF,*.TIFF)|*.BMP;*.JPG;*.JPEG;*.GIF;*.PNG;*.TIF;*.TIFF|All files (*.*)|*.*"; 

			if (openImageDialog.ShowDialog() == DialogResult.OK) { // import image
				fn = openImageDialog.FileName;
				if (!import_image (fn)) {
					Utils.ShowOk ("'"+fn+"' is not a valid image file");
					// The current directory is reset to the program folder on every exit path,
					// since the file dialog can change it.
					Environment.CurrentDirectory = Utils.exepath;
					return false;
				}
			}
			else {
				Environment.CurrentDirectory = Utils.exepath;
				return false;
			}

			// The layout is marked changed only after a successful import.
			changed = true;				
			invalidate ();

			Environment.CurrentDirectory = Utils.exepath;
			return true;
       	}

		private bool layout_name () {
			// Shows the name dialog. On OK the name replaces xname and the layout is marked
			// changed. On cancel xname stays as it was and false is returned.
			LayoutNameForm f = new LayoutNameForm ();
			f.ShowDialog();
			if (f.DialogResult != DialogResult.OK) return false;
			Utils.CurrentOptions.xl.xname = f.xname;
			changed = true;
			return true;
		}

		private void zoom_menu_Popup(object sender, System.EventArgs e)
		{
		}

		private void enable_align_toolbar (bool a_val) {
			// The alignment and sizing buttons and the matching Edit menu items are switched
			// together, so both stay in the same state.
			b_ar.Enabled = b_al.Enabled = b_at.Enabled = b_ab.Enabled = 
			b_sw.Enabled = b_sn.Enabled = b_sh.Enabled = b_sl.Enabled = a_val;

			e_ar.Enabled = e_al.Enabled = e_at.Enabled = e_ab.Enabled = 
			e_sw.Enabled = e_sn.Enabled = e_sh.Enabled = e_sl.Enabled = a_val;
		}

		private void zoom_to_toolbar (int a_zoom) {
			// Maps a zoom percentage to its icon in tb_imageList. Any value not on the menu shows
			// the 100% icon.
			int ind = 6;
			// With a_zoom 75 the icon index is 7. A stored value such as 33 shows index 6.
			switch (a_zoom) {
				case 150: ind = 4; break;
				case 125: ind = 5; break;
				case 100: ind = 6; break;
				case  75: ind = 7; break;
				case  50: ind = 8; break;
				case  25: ind = 9; break;
				case  10: ind = 10; break;
				default:  ind = 6; break;
			}
			b_zoom.ImageIndex = ind;
		}
		private void apply_zoom (int a_zoom) {
	       	// Applies a zoom percentage from the menu or from a loaded layout. With no background
	       	// bitmap, only the icon changes, and the repaint finds no zoomed image to draw.
	       	zoom_to_toolbar (a_zoom);
			if (Utils.CurrentOptions.xl.bmorig != null) {
				// ZoomPercent is updated only when a background bitmap exists. Without one, only the
				// toolbar icon changes.
				Utils.CurrentOptions.xl.ZoomPercent = a_zoom;
				// xl.zoom is given img_panel and runs with the new ZoomPercent already stored.
				Utils.CurrentOptions.xl.zoom (img_panel);
				Graphics g = img_panel.CreateGraphics();
				// The bitmaps take the panel's DPI so DrawImageUnscaled draws them one image pixel
				// per screen pixel.
				Utils.CurrentOptions.xl.bmorig.SetResolution(g.DpiX,g.DpiY);
				if (Utils.CurrentOptions.xl.ZoomedImage != null) Utils.CurrentOptions.xl.ZoomedImage.SetResolution(g.DpiX,g.DpiY);
				g.Dispose();

			}
			if (Utils.CurrentOptions.xl.bmorig != null) Utils.CurrentOptions.xl.zoom (img_panel);
			invalidate ();
		}

		private void z_150_Click(object sender, System.EventArgs e)
		{
			// Each zoom menu item passes its own percentage. These are the values zoom_to_toolbar
			// maps to icons.
			apply_zoom (150);
		}

		private void z_125_Click(object sender, System.EventArgs e)
		{
			apply_zoom (125);
		}

		private void z_100_Click(object sender, System.EventArgs e)
		{
			apply_zoom (100);
		}

		private void z_75_Click(object sender, System.EventArgs e)
		{
			apply_zoom (75);
		}

		private void z_50_Click(object sender, System.EventArgs e)
		{
			apply_zoom (50);
		}

		private void z_25_Click(object sender, System.EventArgs e)
		{
			apply_zoom (25);
		}

		private void z_10_Click(object sender, System.EventArgs e)
		{
			apply_zoom (10);
		}

		private void l_load_Click(object sender, System.EventArgs e)
		{
			layout_load ();
		}

		private void l_save_Click(object sender, System.EventArgs e)
		{
			layout_save();
		}

		private void l_background_Click(object sender, System.EventArgs e)
		{
			// The history is cleared whether or not a new image was actually chosen.
			background_select();
			Utils.CurrentOptions.undo.Clear();
		}

		private void l_save_as_Click(object sender, System.EventArgs e)
		{
			// Kept before layout_name overwrites xname, so the old image file can still be found.
			string old_name = Utils.CurrentOptions.xl.xname;
			if (!layout_name()) return;
			// layout_save writes the image only when image_changed is set, so an unchanged
			// background has to be copied under a new name here, replacing an image of that name.
			if (Utils.CurrentOptions.xl.HasBackground && !image_changed && old_name != Utils.CurrentOptions.xl.xname) {
				File.Copy (Utils.datapath+"/"+old_name+".img", Utils.datapath+"/"+Utils.CurrentOptions.xl.xname+".img", true);
				File.SetAttributes (Utils.datapath+"/"+Utils.CurrentOptions.xl.xname+".img", FileAttributes.Archive);
			}	
			// Saving under the new name writes the layout, and the image too if image_changed is
			// set.
			layout_save();
		}

		private void img_panel_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
		{
			// A drop ends any drag capture.
			capture = false;
		}

		private void img_panel_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Nothing can be placed or selected until a form has a name and a background bitmap.
			if (Utils.CurrentOptions.xl.xname == "" || Utils.CurrentOptions.xl.bmorig == null) return;

			// Mouse positions arrive in zoomed screen pixels and are turned into unzoomed image
			// coordinates, which is what item rectangles are stored in. At 50% zoom, e.X = 120
			// gives x = 120 * 100 / 50 = 240. Integer division truncates.
			int x = e.X * 100 / Utils.CurrentOptions.xl.ZoomPercent;
			int y = e.Y * 100 / Utils.CurrentOptions.xl.ZoomPercent;

			if (mode == 'N') {
				// Items are tested in list order, so where items overlap the first one in the list
				// takes the click.
				foreach (iitem item in Utils.CurrentOptions.xl.xitems) {
					c_type = item.check (x,y);
					if (c_type >=0) {
						// Ctrl toggles the clicked item into or out of the selection. A plain
						// click on an item that is already selected keeps the selection, so a
						// group can be dragged together.
						bool addsel = (ModifierKeys & Keys.Control) == Keys.Control;
						
						if (!item.IsSelected && !addsel) Utils.CurrentOptions.xl.unselect_all();
						if (item.IsSelected && !addsel) { 	}
						else toggle_select (item);

						// The press point becomes the reference from which do_move measures the
						// first step.
						m_x0 = x;
						m_y0 = y;
						capture = true;
						// The cursor shows the grab: corners 1 and 4 give the NW-SE arrow, 2 and 3
						// the NE-SW arrow, north and south edges the vertical arrow, west and east
						// edges the horizontal one, and 0 the hand for moving.
						if (c_type == 1 || c_type == 4) 
							Cursor.Current = Cursors.SizeNWSE;
						else if (c_type == 2 || c_type == 3) 
							Cursor.Current = Cursors.SizeNESW;				
						else if (c_type == 6 || c_type == 8) 
							Cursor.Current = Cursors.SizeNS;				
						else if (c_type == 5 || c_type == 7) 
							Cursor.Current = Cursors.SizeWE;				
						else if (c_type == 0) 
							Cursor.Current = Cursors.Hand;				
						return;
					}
				}
				// A click on empty space clears the selection and starts a rubber-band selection
				// anchored at this point.
				unselect();
				selecting = true;
				// The band starts with both corners on the press point, so it has no size until
				// the pointer moves.
				s_x0 = m_x0 = x;
				s_y0 = m_y0 = y;
				return;
			}

			// In field or label mode a click creates the item. It starts as a 1x1 rectangle with
			// c_type 4, so the drag that follows resizes it from its south-east corner.
			iitem a_item;
			if (mode == 'L') {
				a_item = new xlabel();
				Cursor.Current = Cursors.SizeNWSE;
			}
			else if (mode == 'F') {
				a_item = new xfield();
				Cursor.Current = Cursors.SizeNWSE;
			}
			else return;
			
			a_item.IsSelected = true;
			a_item.rect = new Rectangle (x,y,1,1);
			m_x0 = x;
			m_y0 = y;
			// Appending to xitems puts the item last, so Paint draws it above the others.
			Utils.CurrentOptions.xl.xitems.Add (a_item);
			capture = true;
			c_type = 4;
			// The new item is selected, so the grid shows it when it is the only selection.
			set_pg();
			return;
		}
		private void img_panel_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Converts the pointer to image coordinates. It then grows the rubber band, applies a
			// drag step, or just sets the hover cursor.
			int x = e.X * 100 / Utils.CurrentOptions.xl.ZoomPercent;
			int y = e.Y * 100 / Utils.CurrentOptions.xl.ZoomPercent;

			if (selecting) {
				do_select(x,y);
				invalidate();
			} 
			else if (capture) {
				// A drag is applied only while the pointer is strictly inside the panel. On
				// release the final position is still applied, and do_move keeps it within the
				// image.
				if (e.X > 0 && e.Y > 0 && e.X < img_panel.Width && e.Y < img_panel.Height) {
					do_move (x,y);
					invalidate();
				}
			}
			else if (mode == 'N') {
				// In pointer mode with no button held, hovering only sets the cursor, using the
				// same hit codes as MouseDown.
				foreach (iitem item in Utils.CurrentOptions.xl.xitems) {
					c_type = item.check (x,y);
					if (c_type >=0) {
						if (c_type == 1 || c_type == 4) 
							Cursor.Current = Cursors.SizeNWSE;
						else if (c_type == 2 || c_type == 3) 
							Cursor.Current = Cursors.SizeNESW;				
						else if (c_type == 6 || c_type == 8) 
							Cursor.Current = Cursors.SizeNS;				
						else if (c_type == 5 || c_type == 7) 
							Cursor.Current = Cursors.SizeWE;				
						else if (c_type == 0) 
							Cursor.Current = Cursors.Hand;				
						return;
					}
				}
				return;
			}
		}

		private void img_panel_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (Utils.CurrentOptions.xl.xname == "" || Utils.CurrentOptions.xl.bmorig == null) return;

			if (capture) {
				int x = e.X * 100 / Utils.CurrentOptions.xl.ZoomPercent;
				int y = e.Y * 100 / Utils.CurrentOptions.xl.ZoomPercent;
				do_move(x,y);
				invalidate();
				capture = false;
				// After any drag the tool returns to the pointer, so each field or label button
				// press places a single item. Each finished drag records one undo step.
				mode  = 'N';
				Utils.CurrentOptions.undo.Save();
			}
			
			// The layout is marked changed on every release once a form and image are loaded, even
			// when nothing moved.
			changed = true;
			Cursor.Current = Cursors.Default;
			
			if (selecting) {
				selecting = false;
				invalidate();
			}
			return;
		}

		private void do_select(int x, int y)
		{
			m_x0 = x;
			m_y0 = y;

			int x1 = Math.Min(m_x0,s_x0);
			int y1 = Math.Min(m_y0,s_y0);
			int w1 = Math.Abs(m_x0-s_x0);
			int h1 = Math.Abs(m_y0-s_y0);
			
			Rectangle r1 = new Rectangle(x1,y1,w1,h1);

			bool sel_changed = false;
			// The rubber band only adds items and never deselects any while it is dragged. The
			// property grid is refreshed only when something new was picked up.
			foreach (iitem item in Utils.CurrentOptions.xl.xitems)  if (!item.IsSelected) {
				// Touching the band is enough. An item need not lie wholly inside it.
				if (item.rect.IntersectsWith(r1)) {
					item.IsSelected = true;
					sel_changed = true;
				}
			}
			if (sel_changed) set_pg();		
		}
		private void do_move (int x, int y)
		{
			// The delta is taken once, before the loop, so every selected item shifts or resizes
			// by the same offset.
			int ox = (x - m_x0);
			int oy = (y - m_y0);
			foreach (iitem item in Utils.CurrentOptions.xl.xitems) {
				if (!item.IsSelected) {
					m_x0 = x;
					m_y0 = y;
					continue;
				}
				Rectangle r = item.rect;
				switch (c_type) {
					// c_type comes from item.check: 0 moves the item, 1 to 4 are the nw, ne, sw
					// and se corners, 5 to 8 are the west, north, east and south edges.
					case 0 : // move by drag
						r.X += ox;
						r.Y += oy;
						break;
					case 1 : // drag nw
						// An edge moves only if the size it leaves stays above 1. Otherwise the
						// edge stays where it is for this step. With Width 5, dragging the west
						// edge by ox = 4 leaves 5 - 4 = 1, so nothing changes.
						if (r.Width - ox > 1) {
							r.X += ox;
							r.Width -= ox;
						}
						if (r.Height - oy > 1) {
							r.Y += oy;
							r.Height -= oy;
						}
						break;
					case 2 : // drag ne
						if (r.Width + ox > 1) {
							r.Width += ox;
						}
						if (r.Height - oy > 1) {
							r.Y += oy;
							r.Height -= oy;
						}
						break;
					case 3 : // drag sw
						if (r.Width - ox > 1) {
							r.X += ox;
							r.Width -= ox;
						}
						if (r.Height + oy > 1) {
							r.Height += oy;
						} 
						break;
					case 4 : // drag se
						if (r.Width + ox > 1) {
							r.Width += ox;
						} 
						if (r.Height + oy > 1) {
							r.Height += oy;
						} 
						break;
					case 5 : // drag west
						if (r.Width - ox > 1) {
							r.X += ox;
							r.Width -= ox;
						}
						break;
					case 6 : // drag north
						if (r.Height - oy > 1) {
							r.Y += oy;
							r.Height -= oy;
						}
						break;
					case 7 : // drag east
						if (r.Width + ox > 1) {
							r.Width += ox;
						} 
						break;
					case 8 : // drag south
						if (r.Height + oy > 1) {
							r.Height += oy;
						} 
						break;
				}

				// Rectangles are kept inside the background bitmap. X and Y stay in 1..size-2, and
				// the far edge never goes past size-1.
				if (r.X < 1) r.X = 1;
				if (r.Y < 1) r.Y = 1;

				// The limits use the unzoomed bitmap size, since item rectangles are stored in
				// image coordinates.
				int iw = Utils.CurrentOptions.xl.bmorig.Width;
				int ih = Utils.CurrentOptions.xl.bmorig.Height;

				// With iw = 800, an X of 805 is pulled back to 798.
				if (r.X > iw-2) r.X = iw-2;
				if (r.Y > ih-2) r.Y = ih-2;

				// The width is trimmed so the right edge lands on iw-1. With iw = 800, X = 790 and
				// Width = 20, Width becomes 9.
				if (r.X+r.Width  >= iw-1) r.Width  = iw-1 - r.X;
				if (r.Y+r.Height >= ih-1) r.Height = ih-1 - r.Y;

				item.rect = r;
			}
			// The reference point moves to the current position so the next call applies only the
			// new motion, not the whole drag again.
			m_x0 = x;
			m_y0 = y;
		}
		void toggle_select (iitem a_item)
		{
			// Flips one item's selection and refreshes the grid and align tools. MouseDown uses it
			// for Ctrl-clicks and for a first click on an unselected item.
			a_item.IsSelected = !a_item.IsSelected;
			set_pg();
		}

		void select (iitem a_item)
		{
			// Marks an item selected and refreshes the grid and align tools through set_pg.
			a_item.IsSelected = true;
			set_pg();
		}

		void unselect ()
		{
	       	// Clears every selection. The grid goes back to the layout and the align tools are
	       	// switched off, since they need two selected items.
	       	Utils.CurrentOptions.xl.unselect_all();
			pg.SelectedObject = Utils.CurrentOptions.xl;
			enable_align_toolbar (false);
		}

		void set_pg()
		{
			// With three items selected, the grid shows the layout and the align tools are on.
			// With one, the grid shows that item and the tools are off.
			int count = Utils.CurrentOptions.xl.count_sel();
			// The grid shows one item only when exactly one is selected. With none or several
			// selected it shows the layout itself, and the align tools need at least two.
			if (count == 0 || count > 1) pg.SelectedObject = Utils.CurrentOptions.xl;
			else {
				foreach (iitem item in Utils.CurrentOptions.xl.xitems)  if (item.IsSelected) {
					pg.SelectedObject = item;
					break;
				}
			}
			enable_align_toolbar (count > 1);
		}

		private void img_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			// Draws the zoomed background, or white when the layout has no background, then every
			// item, then the rubber band. An empty form, with no zoomed image, paints nothing.
			if (Utils.CurrentOptions.xl.ZoomedImage == null) return;

			Graphics g = e.Graphics;
			// DrawImageUnscaled places the already zoomed bitmap pixel for pixel at the top left.
			if (Utils.CurrentOptions.xl.HasBackground) g.DrawImageUnscaled (Utils.CurrentOptions.xl.ZoomedImage,0,0);
			else 			g.Clear(Color.White);

   			iitem	item;
			foreach (object i in Utils.CurrentOptions.xl.xitems) {
				item = (iitem) i;
				// Each item receives the zoom percentage and scales its own image-coordinate
				// rectangle when drawing.
				item.draw (g,Utils.CurrentOptions.xl.ZoomPercent,true);
			}

			if (selecting) {
				Color c = Color.DarkCyan;
				Pen p = new Pen (c);
				// Paint converts the other way, from image coordinates to screen pixels. At 50%
				// zoom, an x of 240 is drawn at 50 * 240 / 100 = 120.
				int x0 = Utils.CurrentOptions.xl.ZoomPercent*Math.Min(s_x0, m_x0)/100;
				int y0 = Utils.CurrentOptions.xl.ZoomPercent*Math.Min(s_y0, m_y0)/100;
				int w = Utils.CurrentOptions.xl.ZoomPercent*Math.Abs(s_x0 - m_x0)/100;			
				int h = Utils.CurrentOptions.xl.ZoomPercent*Math.Abs(s_y0 - m_y0)/100;	
				Rectangle r = new Rectangle (x0,y0,w,h);
				g.DrawRectangle(p,r);
				p.Dispose();
			}
		}

		private void invalidate () {
			// Paint is attached to the picture box, so every repaint request goes to img.
			img.Invalidate();
		}

		private void property_changed(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// Repaints after a key press in the grid, or after a change of grid row, so edited
			// properties show on the image.
			img.Invalidate();
		}

		private void property_changed_2(object sender, System.Windows.Forms.SelectedGridItemChangedEventArgs e)
		{
			img.Invalidate();
		}

		private void e_delete_Click(object sender, System.EventArgs e)
		{
			int count=0;
	       	bool removed;
			do {
				removed = false;
				// Only one item is removed per pass, then the scan starts over. This way the
				// foreach never continues over a collection it has just changed.
				foreach (iitem item in Utils.CurrentOptions.xl.xitems)  if (item.IsSelected) {
					Utils.CurrentOptions.xl.xitems.Remove(item);
					count++;
					removed = true;
					break;
				}
			} while (removed);
			// The selection, grid and changed flag are reset only when at least one item was
			// removed.
			if (count > 0) {
				unselect();
				invalidate ();
				changed = true;
			}
		}
		private void f_exit_Click(object sender, System.EventArgs e)
		{
			Application.Exit();
		}

		private void save_and_run()
		{
			// Saves first, so the viewer reads the files as they are now, then starts the full
			// viewer from the program folder with the data path and layout name. For data path D
			// and name inv, the arguments read "D" "inv", quotes included.
			if (Utils.CurrentOptions.xl.xname == "") Utils.ShowOk ("Please create or load a form");
			else {
				layout_save();
				Environment.CurrentDirectory = Utils.exepath;
				// Both arguments are quoted so a data path or layout name containing spaces
				// reaches the viewer as one argument each.
				System.Diagnostics.Process.Start (Utils.exepath+"/miraformview.exe", "\""+Utils.datapath+"\" "+"\""+Utils.CurrentOptions.xl.xname+"\"");
			}
		}
		private void save_and_run_lite()
		{
			// Same as save_and_run, but it starts the lite viewer from the lite subfolder and does
			// not reset the current directory.
			if (Utils.CurrentOptions.xl.xname == "") Utils.ShowOk ("Please create or load a form");
			else {
				layout_save();
				System.Diagnostics.Process.Start (Utils.exepath+"/lite/miraformviewlite.exe", "\""+Utils.datapath+"\" "+"\""+Utils.CurrentOptions.xl.xname+"\"");
			}
		}
		
		private void v_preview_Click(object sender, System.EventArgs e)
		{
			save_and_run();
		}

		private void Quarador_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// The close always proceeds: e.Cancel is never set, whatever the answer.
			check_changes();
		}

		private void check_changes () {
			// Offers to save only when changed is set, and saves only when the dialog is
			// confirmed.
			if (changed) if (Utils.mb_ok_cancel ("Unsaved changes. Save?")) layout_save();
		}

		private void print_preview () {
			// The preview is bound to the layout's PrintDoc, so it renders through the same
			// pd_PrintPage handler as printing.
			if (Utils.CurrentOptions.xl.xname == "") Utils.ShowOk ("Please create or load a form");
			else {
				PrintPreviewForm pp = new PrintPreviewForm();
				pp.PreviewControl.Document = Utils.CurrentOptions.xl.PrintDoc;
				pp.ShowDialog();
			}
		}

		private void print (bool a_with_dialog) {
			// With a_with_dialog, the print dialog is bound to the layout's printer settings
			// first, and cancelling it prints nothing. Without it, the print goes to the
			// configured printer at once.
			if (Utils.CurrentOptions.xl.xname == "") Utils.ShowOk ("Please create or load a form");
			else {
				if (a_with_dialog) {
					printDialog1 = new PrintDialog();	
					printDialog1.Document = Utils.CurrentOptions.xl.PrintDoc;
					printDialog1.PrinterSettings = Utils.CurrentOptions.xl.PrinterConfig;
					DialogResult result = printDialog1.ShowDialog();
					if (result != DialogResult.OK) return;
				}
				// with Fit to Page on, printed at the scale that the preview shows
				Utils.CurrentOptions.xl.calc_scale();
				Utils.CurrentOptions.xl.PrintDoc.Print();
			}
		}
		private void p_setup_Click(object sender, System.EventArgs e)
		{
			// The dialog is bound to the layout's page settings, printer settings and print
			// document, the same objects init_form and printing use.
			pageSetupDialog1 = new PageSetupDialog();	
			pageSetupDialog1.PageSettings = Utils.CurrentOptions.xl.PageSetup;
			pageSetupDialog1.PrinterSettings = Utils.CurrentOptions.xl.PrinterConfig;
			pageSetupDialog1.Document = Utils.CurrentOptions.xl.PrintDoc;
			pageSetupDialog1.ShowNetwork = true;
			pageSetupDialog1.ShowDialog();
		}

		private void p_preview_Click(object sender, System.EventArgs e)
		{
			print_preview ();
		}

		private void p_print_Click(object sender, System.EventArgs e)
		{
			print (true);
		}

		private void m_export_Click(object sender, System.EventArgs e)
		{
			// Copies a standalone package into the folder named in the save dialog: the lite
			// viewer with its files, plus the current layout. The layout's .xml is copied from
			// disk, so what gets exported is the saved version, not unsaved edits.
			if (Utils.CurrentOptions.xl.xname == "") {
				Utils.ShowOk ("Please create or load a form");
				return;
			}
			// The save dialog starts at the file system root. The typed name is used as a folder,
			// so no extension is added.
			ExportDialog.InitialDirectory = "/";
			ExportDialog.FileName = Utils.CurrentOptions.xl.xname;
			ExportDialog.CheckPathExists = true;
			ExportDialog.CheckFileExists = false;
			ExportDialog.AddExtension = false;
			ExportDialog.Title="Export Runnable Gartalia Form";
			DialogResult result = ExportDialog.ShowDialog();
			if (result == DialogResult.OK) {
				String fn = ExportDialog.FileName;
				// The export folder receives the lite viewer, its config, library and help page.
				// The layout is renamed to layout.xml and layout.img. An earlier export into the
				// same folder is replaced.
				Directory.CreateDirectory(fn);
				Directory.CreateDirectory(fn+"/layout");
				Directory.CreateDirectory(fn+"/help");
				File.Copy (Utils.exepath+"/lite/miraformviewlite.exe", fn+"/miraformviewlite.exe", true);
				File.Copy (Utils.exepath+"/lite/miraformviewlite.exe.config", fn+"/miraformviewlite.exe.config", true);
				File.Copy (Utils.exepath+"/lite/ixraren.dll", fn+"/ixraren.dll", true);
				File.Copy (Utils.exepath+"/lite/help/miraformviewerlite.htm", fn+"/help/miraformviewerlite.htm", true);
				File.Copy (Utils.datapath+"/"+Utils.CurrentOptions.xl.xname+".xml", fn+"/layout/layout.xml", true);
				if (Utils.CurrentOptions.xl.HasBackground) File.Copy (Utils.datapath+"/"+Utils.CurrentOptions.xl.xname+".img", fn+"/layout/layout.img", true);
			}

			// The save dialog can change the working folder, so it is set back to the program
			// folder.
			Environment.CurrentDirectory = Utils.exepath;
		}

		private void h_about_Click(object sender, System.EventArgs e)
		{
			AboutForm f = new AboutForm();
			f.ShowDialog();
		}

		private void h_help_Click(object sender, System.EventArgs e)
		{
			// Help pages are opened by file name through Utils.show_help.
			Utils.show_help ("quaradordesigner.htm");
		}

		private void e_cw_Click(object sender, System.EventArgs e)
		{
			// Same steps as the toolbar rotate buttons, including dropping the undo history.
			Utils.CurrentOptions.xl.rotate_cw (img_panel);
			img.Invalidate ();
			image_changed = true;
			changed = true;
			Utils.CurrentOptions.undo.Clear();
		}

		private void e_ccw_Click(object sender, System.EventArgs e)
		{
			Utils.CurrentOptions.xl.rotate_ccw (img_panel);
			img.Invalidate ();
			image_changed = true;
			changed = true;
			Utils.CurrentOptions.undo.Clear();
		}

		private void align_toolBar_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			// Alignment and sizing need at least two selected items. Each toolbar action records
			// an undo step.
			if (Utils.CurrentOptions.xl.count_sel() < 2) return;
			
			if (e.Button.Tag.ToString() == "ar") { Utils.CurrentOptions.xl.AlignRight();  Utils.CurrentOptions.undo.Save();}
			
			else if (e.Button.Tag.ToString() == "al") {Utils.CurrentOptions.xl.AlignLeft();  Utils.CurrentOptions.undo.Save();}
			
			else if (e.Button.Tag.ToString() == "at") {Utils.CurrentOptions.xl.AlignTop();  Utils.CurrentOptions.undo.Save();}
			
			else if (e.Button.Tag.ToString() == "ab") {Utils.CurrentOptions.xl.AlignBottom();  Utils.CurrentOptions.undo.Save();}
			
			else if (e.Button.Tag.ToString() == "sw") {Utils.CurrentOptions.xl.SameWidthMax();  Utils.CurrentOptions.undo.Save();}
			
			else if (e.Button.Tag.ToString() == "sn") {Utils.CurrentOptions.xl.SameWidthMin();  Utils.CurrentOptions.undo.Save();}
			
			else if (e.Button.Tag.ToString() == "sh") {Utils.CurrentOptions.xl.SameHeightMax();  Utils.CurrentOptions.undo.Save();}
			
			else if (e.Button.Tag.ToString() == "sl") {
				Utils.CurrentOptions.xl.SameHeightMin();
				Utils.CurrentOptions.undo.Save();
				}

			// Reached for any button once two items are selected, so the layout is marked changed
			// and repainted even when no tag matched.
			changed = true;
			invalidate();
		}


		private void e_al_Click(object sender, System.EventArgs e)
		{
			// The Edit menu versions call the same layout methods when more than one item is
			// selected and mark the layout changed, without recording an undo step.
			if (Utils.CurrentOptions.xl.count_sel() > 1) {
				Utils.CurrentOptions.xl.AlignLeft();
				changed = true;
				invalidate();
			}
		}

		private void e_ar_Click(object sender, System.EventArgs e)
		{
			if (Utils.CurrentOptions.xl.count_sel() > 1) {
				Utils.CurrentOptions.xl.AlignRight();
				changed = true;
				invalidate();
			}		
		}

		private void e_at_Click(object sender, System.EventArgs e)
		{
			if (Utils.CurrentOptions.xl.count_sel() > 1) {
				Utils.CurrentOptions.xl.AlignTop();
				changed = true;
				invalidate();
			}		
		}

		private void e_ab_Click(object sender, System.EventArgs e)
		{
			if (Utils.CurrentOptions.xl.count_sel() > 1) {
				Utils.CurrentOptions.xl.AlignBottom();
				changed = true;
				invalidate();
			}		
		}

		private void e_sw_Click(object sender, System.EventArgs e)
		{
			if (Utils.CurrentOptions.xl.count_sel() > 1) {
				Utils.CurrentOptions.xl.SameWidthMax();
				changed = true;
				invalidate();
			}		
		}

		private void e_sn_Click(object sender, System.EventArgs e)
		{
			if (Utils.CurrentOptions.xl.count_sel() > 1) {
				Utils.CurrentOptions.xl.SameWidthMin();
				changed = true;
				invalidate();
			}		
		}

		private void e_sh_Click(object sender, System.EventArgs e)
		{
			if (Utils.CurrentOptions.xl.count_sel() > 1) {
				Utils.CurrentOptions.xl.SameHeightMax();
				changed = true;
				invalidate();
			}		
		}

		private void e_sl_Click(object sender, System.EventArgs e)
		{

			if (Utils.CurrentOptions.xl.count_sel() > 1) {
				Utils.CurrentOptions.xl.SameHeightMin();
				changed = true;
				invalidate();
			}		
		}

		private void h_register_Click(object sender, System.EventArgs e)
		{
	       	// Registration is handled by the layout object.
	       	Utils.CurrentOptions.xl.register();
		}

		private void menuItem6_Click_1(object sender, System.EventArgs e)
		{
			// The F6 menu item saves and opens the layout in the lite viewer.
			save_and_run_lite();
		}

		private void Quarador_Load(object sender, System.EventArgs e) {
			// Runs once the window exists. Utils must be set up first, because init_form reads
			// Utils.datapath and the shared layout.
			Utils.Initialize ();
			// The layout is told which folder its files live in.
			Utils.CurrentOptions.xl.path = Utils.datapath;

			init_form();
			// A status of exactly 2 at start-up opens registration.
			if (Utils.CurrentOptions.xl.status == 2) Utils.CurrentOptions.xl.register();
			// Nothing is selected at start, so the alignment tools stay off.
			enable_align_toolbar (false);
		}

		private void h_adv_Click(object sender, System.EventArgs e)
		{
			Utils.show_help ("quaradordesignera.htm");
		}

		private void e_undo_Click(object sender, System.EventArgs e) {
			// The undo object restores an earlier snapshot of the layout. invalidate_undo then
			// resets the grid and repaints.
			Utils.CurrentOptions.undo.Undo();
			invalidate_undo();
		}
		
		private void e_redo_Click(object sender, System.EventArgs e) {
			// Redo steps forward through the same history and refreshes the view the same way.
			Utils.CurrentOptions.undo.Redo();
			invalidate_undo();
		}
		
		private void invalidate_undo() {
			// After undo or redo the grid shows the layout, since a previously shown item object
			// may no longer be part of it.
			pg.SelectedObject = Utils.CurrentOptions.xl;
			invalidate ();
		}

		/// <summary>
		/// Every edit made in the property grid becomes an undo step.
		/// </summary>
		private void pg_PropertyValueChanged(object s, System.Windows.Forms.PropertyValueChangedEventArgs e)
		{
			Utils.CurrentOptions.undo.Save();
		}

		private void pg_Click(object sender, System.EventArgs e)
		{
		}

		private void r_export_pdf_Click(object sender, System.EventArgs e)
		{
			// Needs an open form. The export itself is done by the layout.
			if (Utils.CurrentOptions.xl.xname == "") Utils.ShowOk ("Please create or load a form");
			else Utils.CurrentOptions.xl.ExportToPDF();
		}

		private void f_export_layout_Click(object sender, System.EventArgs e)
		{
			// The File > Export items reuse the Fill menu handlers, including their check for an
			// open form.
			m_export_Click (sender, e);
		}

		private void f_export_pdf_Click(object sender, System.EventArgs e)
		{
			r_export_pdf_Click (sender, e);
		}

		private void f_select_twain_Click(object sender, System.EventArgs e)
		{
			// Shows the source choice through tw.Select. Acquiring checks tw.IsSourceSelected
			// before it starts.
			init_twain ();
			tw.Select ();
		}

		private void f_aquire_twain_Click(object sender, System.EventArgs e)
		{
			// A layout name is needed first, because the scan is stored as <xname>.img.
			if (Utils.CurrentOptions.xl.xname == "" && !layout_name()) return;

			init_twain ();
			if (!tw.IsSourceSelected) return;	// source not selected, can't acquire from it
			// While scanning, the form is disabled and installed as a message filter so TWAIN
			// messages reach PreFilterMessage. msgfilter prevents the filter from being added
			// twice.
			if (!msgfilter) {
				Enabled = false;
				msgfilter = true;
				Application.AddMessageFilter(this);
			}
			// Cleared so that a picture from an earlier scan is never imported again.
			acquired_bmp = null;

			// The picture is taken later, in PreFilterMessage, when TWAIN reports TransferReady.
			tw.Acquire ();
		}
		bool IMessageFilter.PreFilterMessage(ref Message m)
		{
			// Sees every message the application dispatches while the filter is installed, and
			// lets tw.PassMessage decide whether it belongs to the scan.
			init_twain ();

			TwainLib.TwainCommand	cmd = tw.PassMessage(ref m);
			// Messages that are not for TWAIN return false and go on to normal dispatch. Returning
			// true consumes the message.
			if (cmd == TwainLib.TwainCommand.Not) return false;
	
			switch (cmd) {
				// A close request and a close confirmation are handled the same way: the form is
				// re-enabled and the source is closed.
				case TwainCommand.CloseRequest: {
            		EndingScan();
            		tw.CloseSrc();
					break;
				}
				case TwainCommand.CloseOk: {
            		EndingScan();
            		tw.CloseSrc();
					break;
				}
				case TwainCommand.DeviceEvent: {
					// Device events are consumed without action.
					break;
				}
				case TwainCommand.TransferReady: {
					// Only the first transferred picture is used. It is written as PNG to the
					// program folder and imported through the same path as a background file.
					ArrayList	pics = tw.TransferPictures();
					EndingScan();
					tw.CloseSrc();
					IntPtr dib = (IntPtr)pics[0];
					acquired_bmp = TwainLib.Twain.Dib2Bitmap(dib);
					if (acquired_bmp != null) {
						// Each scan overwrites the same scanned.png in the program folder, and
						// import_image then copies it as <xname>.img.
						String tpath = Utils.exepath + "/scanned.png";
						util_image.SavePNG (acquired_bmp, tpath);
	     				if (!import_image (tpath)) {
							Utils.ShowOk ("'"+tpath+"' is not a valid image file");
							break;
						}
						changed = true;
						invalidate ();
						// A scanned background replaces the image, so the undo history is cleared
						// as with a rotation.
						Utils.CurrentOptions.undo.Clear();
					}
					break;
				}
			}
          	// Every TWAIN message is consumed here, so none reaches normal dispatch.
          	return true;
		}
	}
}
