/*
 * Drives the full viewer through its handlers on the layout that layout() saves: a picture, three
 * fields on CSV columns 0, 1 and 0, and a label. The tests load a CSV and move between records
 * with and without the header row. They also type into fields, map a column by dropping its
 * number, and save CSV files. Printing and preview are checked through xl's print document, and
 * the tests also cover zoom and the help, about and register windows. Every check reads the shared
 * layout through xl, so a setting one step changes, such as TileX, carries into the next step.
 */
using System;
using System.Data;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Windows.Forms;
using Xunit;
using fenberia;
using quaradorview;

public class viewer_tests
{
	/// <summary>
	/// This is read through Utils.CurrentOptions on every use rather than kept.
	/// </summary>
	static xlayout xl { get { return Utils.CurrentOptions.xl; } }

	// a layout "form" saved as the designer saves it: fields on columns 0, 1 and again 0, and a label
	internal static string layout()
	{
		string dir = fx.begin();
		xl.xname = "form";
		xl.HasBackground = true;
		xl.bmorig = new Bitmap(fx.image(dir + "/scan.png", 400, 300));
		int[] order = { 0, 1, 0 };
		for (int i = 0; i < 3; i++)
		{
			xfield f = new xfield();
			// Fields 0 and 1 stand at x 20, at 20 and 60 down. For i 2, i / 2 is 1, which puts
			// field 2 at x 200, and i % 2 is 0, which puts it at y 20.
			f.rect = new Rectangle(20 + 180 * (i / 2), 20 + 40 * (i % 2), 100, 20);
			// Fields 0 and 2 take the same column, so they always show the same value.
			f.xorder = order[i];
			xl.xitems.Add(f);
		}
		xlabel l = new xlabel();
		l.rect = new Rectangle(20, 100, 100, 20);
		l.text = "label";
		xl.xitems.Add(l);
		// Both the layout file and the picture are written, since a later test copies form.xml and
		// form.img.
		Utils.save_layout(xl);
		xl.save_image();
		return dir;
	}

	static view_form start(params string[] args)
	{
		view_form v = new view_form(args);
		fx.call(v, "view_form_Load", null, EventArgs.Empty);
		return v;
	}

	/// <summary>
	/// Items 0 to 2 are fields, whose control is a TextBox; item 3 is the label.
	/// </summary>
	static TextBox box(int i) { return (TextBox)((xfield)xl.xitems[i]).xcontrol; }
	static string records(view_form v) { return ((Label)fx.get(v, "l_records")).Text; }

	// loads a CSV through the Load dialog
	static view_form with_csv(out string dir, out string csv)
	{
		dir = layout();
		csv = dir + "/data.csv";
		// The file is a header row and three records, mixing quoted and unquoted values, with one
		// quoted value that holds a comma.
		File.WriteAllText(csv, "\"Name\",\"City\"\n\"Ann\",Paris\n\"Bob, Jr\",\"Rome\"\nCy,Oslo\n");
		view_form v = start(dir + "/layout", "form");
		dialogs.file(csv);
		fx.call(v, "do_load");
		return v;
	}

	[Fact]
	public void starts_on_a_layout_by_path_and_name_by_file_or_beside_it()
	{
		string dir = layout();
		view_form v = new view_form(new string[] { dir + "/layout", "form" });
		v.Show();
		try
		{
			Assert.Equal(400, xl.bmorig.Width);
			Panel p = (Panel)fx.get(v, "img_panel");
			Assert.Equal(3, System.Linq.Enumerable.Count(System.Linq.Enumerable.OfType<TextBox>(p.Controls)));
			// shown, Mono sets a one-line box's height by its font: the place and width are the layout's
			Assert.Equal(new Point(20, 60), box(1).Location);
			Assert.Equal(100, box(1).Width);
			// the label's text shows on the screen over the picture, a JPEG, at 100%
			Assert.Equal(100, xl.ZoomPercent);
			Assert.True(files.shows_text(((xlabel)xl.xitems[3]).xcontrol), "the label shows no text");
		}
		finally { v.Close(); }

		// Given one path, its folder becomes the layout path and the file name without .xml
		// becomes the layout name; given no path, Utils.datapath and the name layout are used.
		view_form one = new view_form(new string[] { dir + "/layout/form.xml" });
		Assert.Equal(dir + "/layout", xl.path);
		Assert.Equal("form", xl.xname);
		view_form none = new view_form(new string[0]);
		Assert.Equal(Utils.datapath, xl.path);
		Assert.Equal("layout", xl.xname);
	}

	[Fact]
	public void csv_loads_and_navigation_follows_the_header_choice()
	{
		string dir, csv;
		view_form v = with_csv(out dir, out csv);
		DataTable dt = (DataTable)fx.get(v, "dt");
		// With c_firstline unchecked, the header line counts as a record, so there are four rows
		// and Name is in field 0.
		Assert.Equal(4, dt.Rows.Count);
		Assert.Equal("Record 1 of 4", records(v));
		Assert.Equal("Name", box(0).Text);
		// Load, then Cancel in the file dialog, keeps the records
		fx.when_open(f => f.GetType().Name == "DialogForm", f => f.DialogResult = DialogResult.Cancel);
		fx.call(v, "do_load");
		Assert.Equal(4, dt.Rows.Count);

		((CheckBox)fx.get(v, "c_firstline")).Checked = true;
		// Once c_firstline is checked, the header is set aside: three records are counted and
		// record 1 is Ann.
		Assert.Equal("Record 1 of 3", records(v));
		Assert.Equal("Ann", box(0).Text);
		Assert.Equal("Paris", box(1).Text);
		// Previous on the first record stays there, and likewise next on the last record.
		fx.call(v, "v_prev_Click", v, EventArgs.Empty);
		Assert.Equal("Ann", box(0).Text);
		fx.call(v, "v_next_Click", v, EventArgs.Empty);
		Assert.Equal("Bob, Jr", box(0).Text);
		fx.call(v, "v_last_Click", v, EventArgs.Empty);
		fx.call(v, "v_next_Click", v, EventArgs.Empty);
		Assert.Equal("Record 3 of 3", records(v));
		Assert.Equal("Cy", box(0).Text);
		fx.call(v, "v_first_Click", v, EventArgs.Empty);
		Assert.Equal("Record 1 of 3", records(v));

		// Add appends an empty record and shows it; deleting it goes back to the last record, Cy.
		fx.call(v, "v_add_Click", v, EventArgs.Empty);
		Assert.Equal("Record 4 of 4", records(v));
		Assert.Equal("", box(0).Text);
		fx.call(v, "v_del_Click", v, EventArgs.Empty);
		Assert.Equal("Record 3 of 3", records(v));
		Assert.Equal("Cy", box(0).Text);
	}

	[Fact]
	public void delete_of_the_last_record_only_clears_it()
	{
		string dir = layout();
		File.WriteAllText(dir + "/one.csv", "A,B\nx,y\n");
		view_form v = start(dir + "/layout", "form");
		dialogs.file(dir + "/one.csv");
		fx.call(v, "do_load");
		((CheckBox)fx.get(v, "c_firstline")).Checked = true;
		Assert.Equal("x", box(0).Text);
		// Deleting the only record keeps its row and empties it, so the table stays at the header
		// plus one row.
		fx.call(v, "v_del_Click", v, EventArgs.Empty);
		DataTable dt = (DataTable)fx.get(v, "dt");
		Assert.Equal(2, dt.Rows.Count);
		Assert.Equal("Record 1 of 1", records(v));
		Assert.Equal("", box(0).Text);
	}

	[Fact]
	public void typing_writes_the_record_and_mirrors_fields_on_one_column()
	{
		string dir, csv;
		view_form v = with_csv(out dir, out csv);
		// With the header counted, next goes from row 0 to row 1, Ann's record, so the typing
		// lands in dt.Rows[1].
		fx.call(v, "v_next_Click", v, EventArgs.Empty);
		box(0).Text = "Zed";
		DataTable dt = (DataTable)fx.get(v, "dt");
		Assert.Equal("Zed", dt.Rows[1][0]);
		// Field 2 shares column 0 with field 0, so it shows the new text, while column 1 is
		// untouched.
		Assert.Equal("Zed", box(2).Text);
		Assert.Equal("Paris", dt.Rows[1][1]);
	}

	static string order(string a_xml, int i)
	{
		// Reads the order element of the i-th xfield in a saved layout file.
		System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
		doc.Load(a_xml);
		return doc.SelectNodes("/Layout/xfield/order")[i].InnerText;
	}

	[Fact]
	public void column_dragged_onto_a_field_maps_it_and_the_layout_it_came_from_keeps_it()
	{
		// a layout in a folder of its own, opened by its file's path
		string dir = layout();
		Directory.CreateDirectory(dir + "/forms");
		foreach (string ext in new string[] { ".xml", ".img" }) File.Copy(dir + "/layout/form" + ext, dir + "/forms/f2" + ext);
		view_form v = start(dir + "/forms/f2.xml");
		// The dropped text is a column number as a string; dropped on box 2, it maps field 2 to
		// column 1.
		DataObject data = new DataObject(DataFormats.Text, "1");
		fx.call(v, "x_DragDrop", box(2), new DragEventArgs(data, 0, 0, 0, DragDropEffects.Link, DragDropEffects.Link));
		Assert.Equal(1, ((xfield)xl.xitems[2]).xorder);
		// Closing writes the mapping to the file the layout was opened from, forms/f2.xml. No
		// f2.xml appears beside the default layout, and its form.xml keeps 0.
		fx.call(v, "view_form_Closing", v, new System.ComponentModel.CancelEventArgs());
		Assert.Equal("1", order(dir + "/forms/f2.xml", 2));
		Assert.False(File.Exists(dir + "/layout/f2.xml"));
		Assert.Equal("0", order(dir + "/layout/form.xml", 2));
	}

	[Fact]
	public void csv_reads_quoted_and_plain_fields_and_writes_them_back()
	{
		string dir, csv;
		view_form v = with_csv(out dir, out csv);
		DataTable dt = (DataTable)fx.get(v, "dt");
		Assert.Equal(new object[] { "Ann", "Paris" }, dt.Rows[1].ItemArray);
		Assert.Equal(new object[] { "Bob, Jr", "Rome" }, dt.Rows[2].ItemArray);
		Assert.Equal(new object[] { "Cy", "Oslo" }, dt.Rows[3].ItemArray);

		// The header row is the current record, so editing field 1 renames the City column.
		box(1).Text = "Town";
		fx.call(v, "d_save_Click", v, EventArgs.Empty);
		// Saving quotes every value, plain or not, and keeps the comma inside Bob, Jr.
		Assert.Equal(new string[] { "\"Name\",\"Town\"", "\"Ann\",\"Paris\"", "\"Bob, Jr\",\"Rome\"", "\"Cy\",\"Oslo\"" }, File.ReadAllLines(csv));

		dialogs.file(dir + "/copy.csv");
		fx.call(v, "d_saveas_Click", v, EventArgs.Empty);
		Assert.Equal(File.ReadAllLines(csv), File.ReadAllLines(dir + "/copy.csv"));

		// closing asks, and saves what changed since
		box(1).Text = "City";
		dialogs.message_box();
		fx.call(v, "view_form_Closing", v, new System.ComponentModel.CancelEventArgs());
		// The close saves to copy.csv, the file that Save As last wrote.
		Assert.Equal("\"Name\",\"City\"", File.ReadAllLines(dir + "/copy.csv")[0]);
	}

	// where item i of tile a_tile stands on a printed page
	static Rectangle on_page(int i, int a_tile)
	{
		// The item is moved right by a_tile picture widths before it is mapped to the page: on a
		// 400 wide picture, field 1 of tile 1 moves from x 20 to 420.
		Rectangle r = ((iitem)xl.xitems[i]).rect;
		r.Offset(a_tile * xl.bmorig.Width, 0);
		return pages.on_page(r, xl.margins, xl.scale);
	}

	// each field of tile a_tile shows its record's text and the label its own, in its box at its size
	static void page_shows(Bitmap a_page, string a_name, string a_city, int a_tile = 0)
	{
		// Fields 0 and 2 share column 0, so both show the name, and the label shows its own text.
		string[] texts = { a_name, a_city, a_name, "label" };
		for (int i = 0; i < 4; i++)
		{
			xlabel it = (xlabel)xl.xitems[i];
			pages.text_in_box(a_page, on_page(i, a_tile), texts[i], it.font, it.font.Size * xl.scale / 100);
		}
	}

	[Fact]
	public void print_all_prints_every_record_and_preview_the_current_one()
	{
		string dir, csv;
		view_form v = with_csv(out dir, out csv);
		((CheckBox)fx.get(v, "c_firstline")).Checked = true;
		// With the header set aside, printing everything gives one page for each record, and the
		// view stays on record 1 afterwards.
		Bitmap[] p = pages.render(xl.PrintDoc, () => fx.call(v, "print_all", false));
		Assert.Equal(3, p.Length);
		page_shows(p[0], "Ann", "Paris");
		page_shows(p[1], "Bob, Jr", "Rome");
		page_shows(p[2], "Cy", "Oslo");
		Assert.Equal("Ann", box(0).Text);

		// without the picture, two tiles a page
		fx.call(v, "f_print_bg_Click", v, EventArgs.Empty);
		Assert.False(xl.PrintBackground);
		Assert.False(((MenuItem)fx.get(v, "f_print_bg")).Checked);
		// Two tiles across a page fit three records on two pages: Ann and Bob on the first, and Cy
		// alone on the second.
		xl.TileX = 2;
		p = pages.render(xl.PrintDoc, () => fx.call(v, "print_all", false));
		Assert.Equal(2, p.Length);
		page_shows(p[0], "Ann", "Paris");
		page_shows(p[0], "Bob, Jr", "Rome", 1);
		page_shows(p[1], "Cy", "Oslo");
		// TileX is on the shared layout, so it is set back before the preview checks.
		xl.TileX = 1;

		// the preview shows the current record, and its Print prints that record
		fx.call(v, "v_next_Click", v, EventArgs.Empty);
		string mark = "Q" + Guid.NewGuid().ToString("N").Substring(0, 8);
		box(1).Text = mark;
		Bitmap[] shown = null;
		// The preview's own Print is pressed from inside the answer, so the printed record is the
		// one on screen: Bob, with the mark in field 1.
		fx.answer<PrintPreviewForm>(f => { shown = pages.shown(f.PreviewControl); fx.call(f, "b_print_Click", f, EventArgs.Empty); });
		fx.call(v, "print_preview");
		Assert.Single(shown);
		page_shows(shown[0], "Bob, Jr", mark);
		page_shows(pages.printed(mark)[0], "Bob, Jr", mark);
	}

	[Fact]
	public void printed_records_keep_their_place_and_size_on_every_page_and_a_preview_follows()
	{
		string dir, csv;
		view_form v = with_csv(out dir, out csv);
		((CheckBox)fx.get(v, "c_firstline")).Checked = true;
		string mark = "Q" + Guid.NewGuid().ToString("N").Substring(0, 8);
		box(1).Text = mark;
		dialogs.ok();
		fx.call(v, "f_print_Click", v, EventArgs.Empty);
		Bitmap[] p = pages.printed(mark);

		// a preview after the print dialog shows the record on screen, not on the printer, at
		// the fit scale that the print had
		Bitmap[] shown = null;
		fx.answer<PrintPreviewForm>(f => shown = pages.shown(f.PreviewControl));
		fx.call(v, "print_preview");
		Assert.Single(shown);
		page_shows(shown[0], "Ann", mark);
		// Printing everything gives three pages, and the first one carries the edit made to Ann's
		// record before printing.
		Assert.Equal(3, p.Length);
		page_shows(p[0], "Ann", mark);
		page_shows(p[1], "Bob, Jr", "Rome");
		page_shows(p[2], "Cy", "Oslo");

		// The page setup dialog is answered with landscape, and the layout's PageSetup takes it.
		dialogs.ok("andscape");
		fx.call(v, "f_page_setup_Click", v, EventArgs.Empty);
		Assert.True(xl.PageSetup.Landscape);
	}

	// one page of a print: the rows its tiles were filled from, and whether more pages follow
	static string page(out bool more)
	{
		string rows = "";
		using (Bitmap bm = new Bitmap(850, 1100))
		using (Graphics g = Graphics.FromImage(bm))
		{
			PrintPageEventArgs e = new PrintPageEventArgs(g, new Rectangle(0, 0, 850, 1100), new Rectangle(0, 0, 850, 1100), new PageSettings());
			int first = xl.print_page < 0 ? xl.PrinterConfig.FromPage : xl.print_page;
			xl.pd_PrintMultiPage(null, e);
			for (int p = first; p < xl.print_page; p++) rows += (p + xl.print_diff);
			more = e.HasMorePages;
		}
		return rows;
	}

	[Fact]
	public void print_all_takes_each_data_row_once_tiled_as_set()
	{
		string dir, csv;
		view_form v = with_csv(out dir, out csv);
		((CheckBox)fx.get(v, "c_firstline")).Checked = true;
		xl.Data = (DataTable)fx.get(v, "dt");
		bool more;

		// with the header: pages 1 to 3 take rows 1 to 3
		xl.PrinterConfig.FromPage = 1; xl.PrinterConfig.ToPage = 3; xl.print_page = -1; xl.print_diff = 0;
		Assert.Equal("1", page(out more));
		Assert.True(more);
		Assert.Equal("Ann", ((xfield)xl.xitems[0]).text);
		Assert.Equal("2", page(out more));
		Assert.Equal("3", page(out more));
		Assert.False(more);

		// without it: rows 0 to 3, two tiles a page, the last page half used
		xl.TileX = 2;
		// With print_diff -1, the header counts as row 0, so four rows at two tiles a page fill
		// two pages, and the fields end on Cy, row 3.
		xl.PrinterConfig.FromPage = 1; xl.PrinterConfig.ToPage = 4; xl.print_page = -1; xl.print_diff = -1;
		Assert.Equal("01", page(out more));
		Assert.True(more);
		Assert.Equal("23", page(out more));
		Assert.False(more);
		Assert.Equal("Cy", ((xfield)xl.xitems[0]).text);
		// With ToPage 3, the second page gets only row 2, and no more pages follow.
		xl.PrinterConfig.ToPage = 3; xl.print_page = -1;
		page(out more);
		Assert.Equal("2", page(out more));
		Assert.False(more);
	}

	[Fact]
	public void zoom_places_the_fields_anew()
	{
		string dir = layout();
		view_form v = start(dir + "/layout", "form");
		// At 50 the picture is 200 wide, and box 1's bounds (20, 60, 100, 20) are halved to (10,
		// 30, 50, 10).
		fx.call(v, "z_50_Click", v, EventArgs.Empty);
		Assert.Equal(50, xl.ZoomPercent);
		Assert.Equal(200, xl.ZoomedImage.Width);
		Assert.Equal(new Rectangle(10, 30, 50, 10), box(1).Bounds);
	}

	[Fact]
	public void help_about_and_register_and_the_licence_check_at_start()
	{
		string dir = layout();
		view_form v = start(dir + "/layout", "form");
		string opened = files.browser(dir);
		fx.set(typeof(Utils), "m_exepath", fx.bin);
		fx.call(v, "h_help_Click", v, EventArgs.Empty);
		fx.call(v, "h_adv_Click", v, EventArgs.Empty);
		Assert.True(files.wait(() => File.Exists(opened) && File.ReadAllText(opened).Contains("help/quaradorviewera.htm") && File.ReadAllText(opened).Contains("help/quaradorviewer.htm")));

		bool about = false;
		fx.answer<AboutForm>(f => about = true);
		fx.call(v, "h_about_Click", v, EventArgs.Empty);
		Assert.True(about);

		// A registration code is typed and the message box is answered, after which the status is
		// 1.
		fx.answer<RegisterForm>(f => f.t_registration_code.Text = "0000");
		dialogs.message_box(false);
		fx.call(v, "h_register_Click", v, EventArgs.Empty);
		Assert.Equal(1, xl.status);

		// without the test's answer the key file is missing: the message, and the window that
		// was being shown closes
		MIRASUBPROLib.SubLibProClass.set_answer_for_test(-1);
		dialogs.message_box();
		view_form v2 = new view_form(new string[] { dir + "/layout", "form" });
		v2.Show();
		Assert.Equal(-1, xl.status);
		Assert.True(files.wait(() => v2.IsDisposed));
	}
}
