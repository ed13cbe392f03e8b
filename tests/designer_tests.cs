/*
 * Drives the Quarador designer through its private handlers and fields, called by name, and checks
 * the outcome on the shared layout in Utils.CurrentOptions.xl, on files written under the test
 * folder, on printed or exported pages and on started viewer processes. The helpers build a common
 * starting point: start names the layout form, gives it a 400 by 300 background and resets the
 * undo history to that state. item puts items straight into the layout without the mouse or the
 * history. drag and button produce a press and release, or a toolbar click carrying a tag.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Xunit;
using fenberia;
using quarador;

public class designer_tests
{
	/// <summary>
	/// Read anew on every use, so it follows whatever layout CurrentOptions holds, also after a
	/// load.
	/// </summary>
	static xlayout xl { get { return Utils.CurrentOptions.xl; } }

	// the designer behind the licence check, on a layout "form" over a 400 x 300 picture
	static Quarador start(out string dir)
	{
		dir = fx.begin();
		Quarador q = new Quarador();
		fx.call(q, "Quarador_Load", null, EventArgs.Empty);
		xl.xname = "form";
		Assert.True((bool)fx.call(q, "import_image", fx.image(dir + "/scan.png", 400, 300)));
		// Clearing then saving leaves one state in the history, the layout with its picture and no
		// items, so an undo in a test returns there and not to before the import.
		Utils.CurrentOptions.undo.Clear();
		Utils.CurrentOptions.undo.Save();
		return q;
	}

	static iitem item(iitem it, int x, int y, int w, int h, bool sel)
	{
		it.rect = new Rectangle(x, y, w, h);
		it.IsSelected = sel;
		// Items added here bypass the undo history; a test that needs them as an undo point calls
		// Save itself.
		xl.xitems.Add(it);
		return it;
	}

	// a press at x0, y0 and a release at x1, y1 on the picture
	static void drag(Quarador q, int x0, int y0, int x1, int y1)
	{
		fx.call(q, "img_panel_MouseDown", q, fx.mouse(x0, y0));
		fx.call(q, "img_panel_MouseUp", q, fx.mouse(x1, y1));
	}

	static void button(Quarador q, string handler, string tag)
	{
		ToolBarButton b = new ToolBarButton();
		b.Tag = tag;
		fx.call(q, handler, q, new ToolBarButtonClickEventArgs(b));
	}

	[Fact]
	public void new_layout_is_named_and_its_picture_copied_and_shown()
	{
		string dir = fx.begin();
		Quarador q = new Quarador();
		fx.call(q, "Quarador_Load", null, EventArgs.Empty);
		fx.answer<LayoutNameForm>(f => f.t_name.Text = "form");
		Assert.True((bool)fx.call(q, "layout_name"));
		Assert.Equal("form", xl.xname);
		Assert.True((bool)fx.call(q, "import_image", fx.image(dir + "/scan.png", 400, 300)));
		// The picture is copied into the layout folder under the layout's name with the .img
		// ending; at the default zoom the shown image keeps the source's 400 pixels.
		Assert.True(File.Exists(dir + "/layout/form.img"));
		Assert.Equal(400, xl.ZoomedImage.Width);
		Assert.True(xl.HasBackground);
	}

	[Fact]
	public void background_is_replaced_and_a_bad_file_keeps_the_old_one()
	{
		string dir;
		Quarador q = start(out dir);
		Assert.True((bool)fx.call(q, "import_image", fx.image(dir + "/other.png", 200, 100)));
		Assert.Equal(200, xl.bmorig.Width);
		// Each Bitmap is disposed at once, since a Bitmap opened from a file keeps that file
		// locked and the next import has to overwrite it.
		using (Bitmap bm = new Bitmap(dir + "/layout/form.img")) Assert.Equal(200, bm.Width);
		File.WriteAllText(dir + "/bad.png", "no picture");
		// Text saved as .png is refused: import returns false, and both the loaded picture and the
		// copied file stay at 200 pixels.
		Assert.False((bool)fx.call(q, "import_image", dir + "/bad.png"));
		Assert.Equal(200, xl.bmorig.Width);
		using (Bitmap bm = new Bitmap(dir + "/layout/form.img")) Assert.Equal(200, bm.Width);
		// the layout's own picture picked again cannot be copied onto itself: the file stays
		Assert.False((bool)fx.call(q, "import_image", dir + "/layout/form.img"));
		Assert.True(xl.HasBackground);
		using (Bitmap bm = new Bitmap(dir + "/layout/form.img")) Assert.Equal(200, bm.Width);
	}

	[Fact]
	public void zoom_and_a_layout_whose_picture_is_unreadable_leave_the_designer_running()
	{
		string dir = fx.begin();
		Quarador q = new Quarador();
		fx.call(q, "Quarador_Load", null, EventArgs.Empty);
		// With no picture loaded yet, the 50 percent zoom leaves ZoomPercent at 100.
		fx.call(q, "z_50_Click", q, EventArgs.Empty);
		Assert.Equal(100, xl.ZoomPercent);

		File.WriteAllText(dir + "/layout/form.xml", "<Layout bg=\"True\" />");
		File.WriteAllText(dir + "/layout/form.img", "no picture");
		// With nothing changed in the dialog, the preselected first name, form, is the one loaded.
		fx.answer<LoadForm>(f => {});
		fx.call(q, "layout_load");
		Assert.Equal("form", xl.xname);
		// An unreadable picture leaves bmorig null without an exception, even though the layout
		// file says bg is True.
		Assert.Null(xl.bmorig);
	}

	[Fact]
	public void scanned_picture_becomes_the_background_and_no_source_does_nothing()
	{
		string dir;
		Quarador q = start(out dir);
		// With the variable unset there is no source: select and acquire do nothing, the window
		// stays enabled and the 400-pixel background stays.
		Environment.SetEnvironmentVariable("TWAIN_IMAGE", null);
		fx.call(q, "f_select_twain_Click", q, EventArgs.Empty);
		fx.call(q, "f_aquire_twain_Click", q, EventArgs.Empty);
		Assert.True(q.Enabled);
		Assert.Equal(400, xl.bmorig.Width);

		Environment.SetEnvironmentVariable("TWAIN_IMAGE", fx.image(dir + "/paper.png", 320, 240));
		try
		{
			fx.call(q, "f_select_twain_Click", q, EventArgs.Empty);
			fx.call(q, "f_aquire_twain_Click", q, EventArgs.Empty);
			// During acquisition the window is disabled; the first message offered to
			// PreFilterMessage is claimed, and after it the window is enabled again with the
			// 320-pixel scan as background, also written to scanned.png.
			Assert.False(q.Enabled);
			Message m = new Message();
			Assert.True(((IMessageFilter)q).PreFilterMessage(ref m));
		}
		finally { Environment.SetEnvironmentVariable("TWAIN_IMAGE", null); }
		Assert.True(q.Enabled);
		Assert.Equal(320, xl.bmorig.Width);
		Assert.True(File.Exists(dir + "/scanned.png"));
	}

	[Fact]
	public void field_and_label_are_placed_by_dragging()
	{
		string dir;
		Quarador q = start(out dir);
		button(q, "main_toolBar_ButtonClick", "field");
		drag(q, 50, 50, 150, 80);
		button(q, "main_toolBar_ButtonClick", "label");
		drag(q, 200, 200, 260, 220);
		Assert.Equal(2, xl.xitems.Count);
		iitem f = (iitem)xl.xitems[0], l = (iitem)xl.xitems[1];
		Assert.Equal(2, f.get_xtype());
		// Both end points count: a drag from 50 to 150 gives width 150 - 50 + 1 = 101, and 50 to
		// 80 gives height 31.
		Assert.Equal(new Rectangle(50, 50, 101, 31), f.rect);
		// A new field starts with xorder -1, and after the label is placed the mode is back at N.
		Assert.Equal(-1, f.xorder);
		Assert.Equal(1, l.get_xtype());
		Assert.Equal(new Rectangle(200, 200, 61, 21), l.rect);
		Assert.Equal('N', q.mode);
	}

	[Fact]
	public void click_selects_drag_moves_band_selects_and_delete_removes_the_selected()
	{
		string dir;
		Quarador q = start(out dir);
		iitem a = item(new xfield(), 50, 50, 40, 20, false);
		iitem b = item(new xlabel(), 150, 50, 40, 20, false);
		iitem c = item(new xfield(), 300, 200, 40, 20, false);

		// a click inside an item selects it alone, and dragging it moves it
		drag(q, 60, 60, 70, 65);
		Assert.True(a.IsSelected);
		Assert.Equal(new Rectangle(60, 55, 40, 20), a.rect);

		// a click on empty space clears, and the band picks up what it touches
		fx.call(q, "img_panel_MouseDown", q, fx.mouse(20, 20));
		Assert.False(a.IsSelected);
		fx.call(q, "img_panel_MouseMove", q, fx.mouse(200, 100));
		fx.call(q, "img_panel_MouseUp", q, fx.mouse(200, 100));
		Assert.True(a.IsSelected && b.IsSelected && !c.IsSelected);

		fx.call(q, "e_delete_Click", q, EventArgs.Empty);
		Assert.Single(xl.xitems);
		Assert.Same(c, xl.xitems[0]);
	}

	[Theory]
	[InlineData(0, 110, 105, 50, 40)]
	[InlineData(1, 110, 105, 40, 35)]
	[InlineData(2, 100, 105, 60, 35)]
	[InlineData(3, 110, 100, 40, 45)]
	[InlineData(4, 100, 100, 60, 45)]
	[InlineData(5, 110, 100, 40, 40)]
	[InlineData(6, 100, 105, 50, 35)]
	[InlineData(7, 100, 100, 60, 40)]
	[InlineData(8, 100, 100, 50, 45)]
	public void do_move_moves_or_resizes_by_the_hit_code(int code, int x, int y, int w, int h)
	{
		string dir;
		Quarador q = start(out dir);
		iitem it = item(new xfield(), 100, 100, 50, 40, true);
		iitem other = item(new xfield(), 10, 10, 20, 20, false);
		// With start point 0,0 and the mouse at 10,5 the step is 10 across and 5 down on the
		// 100,100,50,40 item: code 0 moves it, 1 to 4 drag the top-left, top-right, bottom-left
		// and bottom-right corners, and 5 to 8 the left, top, right and bottom edges; code 1 thus
		// gives x 110, y 105, width 40, height 35.
		fx.set(q, "c_type", code);
		fx.set(q, "m_x0", 0);
		fx.set(q, "m_y0", 0);
		fx.call(q, "do_move", 10, 5);
		Assert.Equal(new Rectangle(x, y, w, h), it.rect);
		// Only selected items follow the step; the unselected one keeps its place.
		Assert.Equal(new Rectangle(10, 10, 20, 20), other.rect);
	}

	[Fact]
	public void do_move_keeps_items_inside_the_picture_and_above_the_smallest_size()
	{
		string dir;
		Quarador q = start(out dir);
		iitem it = item(new xfield(), 100, 100, 50, 40, true);
		fx.set(q, "c_type", 0);
		fx.call(q, "do_move", -500, -500);
		// A move far past the top-left corner is held at 1,1.
		Assert.Equal(new Point(1, 1), it.rect.Location);

		it.rect = new Rectangle(370, 280, 50, 40);
		// Passing the stored start point back makes a zero step, so only the clamp acts: the item
		// at 370,280 is cut to the picture, right 370 + 29 = 399 and bottom 280 + 19 = 299.
		fx.call(q, "do_move", (int)fx.get(q, "m_x0"), (int)fx.get(q, "m_y0"));
		Assert.Equal(new Rectangle(370, 280, 29, 19), it.rect);

		it.rect = new Rectangle(100, 100, 5, 5);
		fx.set(q, "c_type", 7);
		fx.set(q, "m_x0", 0);
		fx.call(q, "do_move", -4, (int)fx.get(q, "m_y0"));
		// Shrinking the 5-wide item by 4 from the right would leave 1 pixel and is refused, while
		// a left-edge step of 3 to width 2 is taken and moves x to 103.
		Assert.Equal(5, it.rect.Width);
		fx.set(q, "c_type", 5);
		fx.set(q, "m_x0", 0);
		fx.call(q, "do_move", 3, (int)fx.get(q, "m_y0"));
		Assert.Equal(new Rectangle(103, 100, 2, 5), it.rect);
	}

	[Fact]
	public void property_grid_shows_the_one_selected_item_and_defaults_reach_the_selected()
	{
		string dir;
		Quarador q = start(out dir);
		// xfield converts to xlabel, so a field carries the text, font, colour and alignment
		// members too.
		xlabel a = (xlabel)item(new xfield(), 50, 50, 40, 20, true);
		xlabel b = (xlabel)item(new xlabel(), 150, 50, 40, 20, false);
		fx.call(q, "set_pg");
		PropertyGrid pg = (PropertyGrid)fx.get(q, "pg");
		Assert.Same(a, pg.SelectedObject);
		b.IsSelected = true;
		fx.call(q, "set_pg");
		// With two items selected the grid shows the layout itself.
		Assert.Same(xl, pg.SelectedObject);

		b.IsSelected = false;
		// New defaults reach the selected item and every item made afterwards, but not the
		// unselected b, which keeps black and size 10.
		xl.DefaultColor = Color.Red;
		xl.DefaultFont = new Font("Arial", 14);
		// Colours compare by ToArgb because Color equality also compares names, and a named Red
		// differs from the same value built otherwise.
		Assert.Equal(Color.Red.ToArgb(), a.color.ToArgb());
		Assert.Equal(14, a.font.Size);
		Assert.Equal(Color.Black.ToArgb(), b.color.ToArgb());
		Assert.Equal(10, b.font.Size);
		xlabel c = new xfield();
		Assert.Equal(Color.Red.ToArgb(), c.color.ToArgb());
		Assert.Equal(14, c.font.Size);
	}

	[Fact]
	public void align_and_size_work_from_toolbar_and_menu_on_two_or_more()
	{
		string dir;
		Quarador q = start(out dir);
		iitem a = item(new xfield(), 100, 50, 40, 20, true);
		iitem b = item(new xfield(), 150, 90, 60, 30, false);
		button(q, "align_toolBar_ButtonClick", "al");
		// Align with only one item selected changes nothing; with a and b both selected, b takes
		// a's left edge, 100, and an undo step is stored.
		Assert.Equal(150, b.rect.X);
		b.IsSelected = true;
		button(q, "align_toolBar_ButtonClick", "al");
		Assert.Equal(100, b.rect.X);
		Assert.True(Utils.CurrentOptions.undo.CanUndo());
		fx.call(q, "e_sw_Click", q, EventArgs.Empty);
		// a then takes b's width 60, and its bottom becomes b's, 90 + 30 = 120.
		Assert.Equal(60, a.rect.Width);
		fx.call(q, "e_ab_Click", q, EventArgs.Empty);
		Assert.Equal(120, a.rect.Bottom);

		// the widest reaches past the picture's right edge: it is cut back to the edge
		a.rect = new Rectangle(380, 50, 40, 20);
		fx.call(q, "e_sw_Click", q, EventArgs.Empty);
		Assert.Equal(399, a.rect.Right);
		// b keeps its 60 pixels, so only the item that crosses the edge is cut.
		Assert.Equal(60, b.rect.Width);
	}

	[Fact]
	public void text_alignment_applies_to_the_selected_items()
	{
		string dir;
		Quarador q = start(out dir);
		xlabel a = (xlabel)item(new xfield(), 100, 50, 40, 20, true);
		xlabel b = (xlabel)item(new xlabel(), 150, 90, 60, 30, false);
		button(q, "main_toolBar_ButtonClick", "tcenter");
		Assert.Equal(HorizontalAlignment.Center, a.TextAlignment);
		Assert.Equal(HorizontalAlignment.Left, b.TextAlignment);
		button(q, "main_toolBar_ButtonClick", "tright");
		Assert.Equal(HorizontalAlignment.Right, a.TextAlignment);
	}

	[Fact]
	public void rotation_turns_picture_and_items_together()
	{
		string dir;
		Quarador q = start(out dir);
		// a picture of 24 bits a pixel, as a JPEG loads, painted once before it turns
		using (Bitmap bm = new Bitmap(fx.image(dir + "/scan.png", 400, 300))) bm.Save(dir + "/scan.jpg", System.Drawing.Imaging.ImageFormat.Jpeg);
		Assert.True((bool)fx.call(q, "import_image", dir + "/scan.jpg"));
		using (Bitmap screen = new Bitmap(400, 300))
		using (Graphics g = Graphics.FromImage(screen))
			fx.call(q, "img_Paint", q, new PaintEventArgs(g, new Rectangle(0, 0, 400, 300)));
		iitem a = item(new xfield(), 100, 200, 50, 30, false);
		fx.call(q, "e_cw_Click", q, EventArgs.Empty);
		Assert.Equal(new Size(300, 400), xl.bmorig.Size);
		// Turning clockwise in the 400 by 300 picture sends the item's x to 300 - (200 + 30) = 70
		// and its y to the old x, 100, swapping width and height; the counter-clockwise button
		// restores both exactly.
		Assert.Equal(new Rectangle(70, 100, 30, 50), a.rect);
		button(q, "main_toolBar_ButtonClick", "ccw");
		Assert.Equal(new Size(400, 300), xl.bmorig.Size);
		Assert.Equal(new Rectangle(100, 200, 50, 30), a.rect);
	}

	[Fact]
	public void zoom_scales_the_picture_and_the_mouse()
	{
		string dir;
		Quarador q = start(out dir);
		fx.call(q, "z_50_Click", q, EventArgs.Empty);
		Assert.Equal(50, xl.ZoomPercent);
		Assert.Equal(200, xl.ZoomedImage.Width);
		q.mode = 'F';
		fx.call(q, "img_panel_MouseDown", q, fx.mouse(25, 30));
		// At 50 percent a press at 25,30 on the screen lands at 50,60 in picture pixels, where the
		// new field is placed.
		Assert.Equal(new Point(50, 60), ((iitem)xl.xitems[0]).rect.Location);
		fx.call(q, "z_150_Click", q, EventArgs.Empty);
		Assert.Equal(600, xl.ZoomedImage.Width);
	}

	[Fact]
	public void undo_and_redo_step_through_the_edits()
	{
		string dir;
		Quarador q = start(out dir);
		q.mode = 'F';
		drag(q, 50, 50, 150, 80);
		fx.call(q, "e_undo_Click", q, EventArgs.Empty);
		// Undo goes back to the state saved by start, with no items; redo brings the field back at
		// its placed size.
		Assert.Empty(xl.xitems);
		fx.call(q, "e_redo_Click", q, EventArgs.Empty);
		Assert.Single(xl.xitems);
		Assert.Equal(new Rectangle(50, 50, 101, 31), ((iitem)xl.xitems[0]).rect);

		// a new edit after an undo ends what could be redone
		fx.call(q, "e_undo_Click", q, EventArgs.Empty);
		q.mode = 'L';
		drag(q, 200, 200, 260, 220);
		Assert.False(Utils.CurrentOptions.undo.CanRedo());
	}

	[Fact]
	public void layout_is_saved_loaded_from_the_list_and_saved_as_another_name()
	{
		string dir;
		Quarador q = start(out dir);
		((xlabel)item(new xfield(), 50, 60, 70, 20, false)).text = "name";
		fx.set(q, "image_changed", true);
		fx.call(q, "layout_save");
		Assert.True(File.Exists(dir + "/layout/form.xml"));

		// The list holds just the saved layout, by name without the .xml ending.
		fx.answer<LoadForm>(f => Assert.Equal(new object[] { "form" }, new System.Collections.ArrayList(f.l_layouts.Items).ToArray()));
		fx.call(q, "layout_load");
		Assert.Equal("form", xl.xname);
		Assert.Single(xl.xitems);
		Assert.Equal("name", ((xlabel)xl.xitems[0]).text);
		Assert.Equal(400, xl.bmorig.Width);

		fx.answer<LayoutNameForm>(f => f.t_name.Text = "copy");
		fx.call(q, "l_save_as_Click", q, EventArgs.Empty);
		Assert.True(File.Exists(dir + "/layout/copy.xml"));
		// Save as writes both the layout and its picture under the new name.
		Assert.True(File.Exists(dir + "/layout/copy.img"));
		// again under the name it has now, and under a name whose picture is there already
		fx.answer<LayoutNameForm>(f => f.t_name.Text = "copy");
		fx.call(q, "l_save_as_Click", q, EventArgs.Empty);
		fx.answer<LayoutNameForm>(f => f.t_name.Text = "form");
		fx.call(q, "l_save_as_Click", q, EventArgs.Empty);
		// Neither the repeated save as nor saving under form, whose picture is already there,
		// damages copy.img, which still opens at 400 pixels.
		using (Bitmap bm = new Bitmap(dir + "/layout/copy.img")) Assert.Equal(400, bm.Width);
	}

	static Rectangle on_page(iitem it)
	{
		// Where an item's rectangle is expected on the page, given the layout's margins and scale.
		return pages.on_page(it.rect, xl.margins, xl.scale);
	}

	static void text_in_box(Bitmap a_page, xlabel it)
	{
		// The expected text height is the item's font size times scale / 100, so scale counts in
		// percent, 100 being unscaled.
		pages.text_in_box(a_page, on_page(it), it.text, it.font, it.font.Size * xl.scale / 100);
	}

	[Fact]
	public void page_is_set_up_previewed_and_printed_on_the_printer()
	{
		string dir;
		Quarador q = start(out dir);
		xlabel f = (xlabel)item(new xfield(), 50, 60, 100, 20, false);
		// A text unique to the run, by which this test's printed pages are looked up.
		f.text = "Q" + Guid.NewGuid().ToString("N").Substring(0, 8);
		xlabel l = (xlabel)item(new xlabel(), 50, 120, 100, 20, false);
		l.text = "label";
		dialogs.ok("andscape");
		fx.call(q, "p_setup_Click", q, EventArgs.Empty);
		Assert.True(xl.PageSetup.Landscape);

		// printed with no preview before it, at the fit scale that the preview then shows
		fx.call(q, "print", false);
		Bitmap[] p = pages.printed(f.text);
		Bitmap[] shown = null;
		fx.answer<PrintPreviewForm>(pf => shown = pages.shown(pf.PreviewControl));
		fx.call(q, "print_preview");
		Assert.Single(shown);
		text_in_box(shown[0], f);
		text_in_box(shown[0], l);
		Assert.Single(p);
		text_in_box(p[0], f);
		text_in_box(p[0], l);
		// With two tiles across, the field's text still stands in its box on the first preview
		// page.
		xl.TileX = 2;
		fx.answer<PrintPreviewForm>(pf => shown = pages.shown(pf.PreviewControl));
		fx.call(q, "print_preview");
		text_in_box(shown[0], f);
	}

	[Fact]
	public void print_after_undo_shows_the_layout_as_on_screen()
	{
		string dir;
		Quarador q = start(out dir);
		item(new xfield(), 50, 60, 100, 20, false);
		((xlabel)xl.xitems[0]).text = "name";
		Utils.CurrentOptions.undo.Save();
		drag(q, 60, 65, 260, 165);
		fx.call(q, "e_undo_Click", q, EventArgs.Empty);
		xlabel f = (xlabel)xl.xitems[0];
		// The drag from 60,65 to 260,165 moved the item by 200,100 to 250,160; the undo brings it
		// back to 50,60.
		Assert.Equal(new Point(50, 60), f.rect.Location);

		Bitmap[] p = pages.render(xl.PrintDoc, () => fx.call(q, "print", false));
		Assert.Single(p);
		text_in_box(p[0], f);
		// The page printed after the undo has text at the restored place and no ink where the drag
		// had put the item.
		Assert.True(pages.ink(p[0], pages.on_page(new Rectangle(250, 160, 100, 20), xl.margins, xl.scale)).IsEmpty);

		// a page set up after the undo is the one printed and saved
		dialogs.ok("andscape");
		fx.call(q, "p_setup_Click", q, EventArgs.Empty);
		Assert.True(xl.PageSetup.Landscape);
		// The print document takes the new landscape setting too, not only the stored page setup.
		Assert.True(xl.PrintDoc.DefaultPageSettings.Landscape);
	}

	[Fact]
	public void pdf_export_writes_the_file_and_opens_it()
	{
		string dir;
		Quarador q = start(out dir);
		string opened = files.browser(dir);
		xlabel f = (xlabel)item(new xfield(), 50, 60, 90, 30, false);
		xlabel l = (xlabel)item(new xlabel(), 50, 100, 90, 30, false);
		f.text = l.text = "Sign here";
		f.font = l.font = new Font("Arial", 10);
		dialogs.file(dir + "/form.pdf");
		fx.call(q, "r_export_pdf_Click", q, EventArgs.Empty);
		// a page unit is a picture pixel: the field's text stands in its box as high as the label's
		Bitmap page = pages.of_pdf(dir + "/form.pdf", 72)[0];
		Rectangle field = pages.ink(page, f.rect), label = pages.ink(page, l.rect);
		Assert.False(field.IsEmpty, "no field text in the PDF");
		Assert.InRange(field.Height, label.Height - 1, label.Height + 1);
		// Export also opens the PDF: the record kept at opened must name form.pdf.
		Assert.True(files.wait(() => File.Exists(opened) && File.ReadAllText(opened).Contains("form.pdf")));
	}

	// the designer on a layout whose picture is filled with a_fill, and one field
	static Quarador start_filled(out string dir, Color a_fill)
	{
		Quarador q = start(out dir);
		Assert.True((bool)fx.call(q, "import_image", fx.image(dir + "/filled.png", 400, 300, a_fill)));
		item(new xfield(), 50, 60, 100, 20, false);
		// The executables are looked for under m_exepath, pointed here at the build folder.
		fx.set(typeof(Utils), "m_exepath", fx.bin);
		return q;
	}

	[Fact]
	public void save_and_fill_starts_the_viewers_on_the_layout()
	{
		string dir;
		Color fill = Color.FromArgb(40, 160, 80);
		Quarador q = start_filled(out dir, fill);
		try
		{
			fx.call(q, "save_and_run");
			Assert.True(files.wait(() => files.processes("/miraformview.exe", dir + "/layout").Count > 0));
			// what it was handed opens the layout in the viewer
			string cmd = File.ReadAllText("/proc/" + files.processes("/miraformview.exe", dir + "/layout")[0] + "/cmdline");
			// The command line is NUL-separated; skipping the 16 characters of the executable name
			// and the NUL after it, and dropping the trailing NUL, leaves the arguments the viewer
			// was given.
			string[] args = cmd.Substring(cmd.IndexOf("miraformview.exe") + 17).TrimEnd('\0').Split('\0');
			fx.call(q, "save_and_run_lite");
			Assert.True(files.wait(() => files.screen_shows(fill, new Rectangle(50, 60, 100, 20))), "the lite viewer shows no field over the picture");

			// The same arguments given to the viewer's own form load the one-field layout with its
			// 400-pixel picture.
			quaradorview.view_form v = new quaradorview.view_form(args);
			fx.call(v, "view_form_Load", null, EventArgs.Empty);
			Assert.Single(Utils.CurrentOptions.xl.xitems);
			Assert.Equal(400, Utils.CurrentOptions.xl.bmorig.Width);
		}
		finally
		{
			// Started viewers are stopped even when an assertion fails.
			files.kill(files.processes("miraformview", dir + "/layout"));
		}
	}

	[Fact]
	public void runnable_layout_is_exported_and_its_viewer_starts_there()
	{
		string dir;
		Color fill = Color.FromArgb(200, 60, 150);
		Quarador q = start_filled(out dir, fill);
		fx.set(q, "image_changed", true);
		fx.call(q, "layout_save");
		dialogs.file(dir + "/runnable");
		fx.call(q, "f_export_layout_Click", q, EventArgs.Empty);
		// The export holds the lite viewer with its configuration, the library, its help page and
		// the layout saved under the fixed name layout.
		foreach (string f in new string[] { "miraformviewlite.exe", "miraformviewlite.exe.config", "ixraren.dll", "help/miraformviewerlite.htm", "layout/layout.xml", "layout/layout.img" })
			Assert.True(File.Exists(dir + "/runnable/" + f), f);
		// exported again into the same folder, over the first
		dialogs.file(dir + "/runnable");
		// A second export into the same folder has to overwrite the first without failing.
		fx.call(q, "f_export_layout_Click", q, EventArgs.Empty);

		System.Diagnostics.Process p = System.Diagnostics.Process.Start("mono", "\"" + dir + "/runnable/miraformviewlite.exe\"");
		try
		{
			Assert.True(files.wait(() => files.screen_shows(fill, new Rectangle(50, 60, 100, 20))), "the exported viewer shows no field over the picture");
		}
		finally { if (!p.HasExited) p.Kill(); }
	}

	[Fact]
	public void help_about_and_register_and_the_licence_check_at_start()
	{
		string dir;
		Quarador q = start(out dir);
		string opened = files.browser(dir);
		fx.set(typeof(Utils), "m_exepath", fx.bin);
		fx.call(q, "h_help_Click", q, EventArgs.Empty);
		fx.call(q, "h_adv_Click", q, EventArgs.Empty);
		// Both help buttons open a page in the help folder under the program folder.
		Assert.True(files.wait(() => File.Exists(opened) && File.ReadAllText(opened).Contains("help/quaradordesignera.htm") && File.ReadAllText(opened).Contains("help/quaradordesigner.htm")));

		bool about = false;
		fx.answer<AboutForm>(f => about = true);
		fx.call(q, "h_about_Click", q, EventArgs.Empty);
		Assert.True(about);

		// every code is refused; the user is asked again and cancels
		fx.answer<RegisterForm>(f => { f.t_first_name.Text = "Ann"; f.t_last_name.Text = "Lee"; f.t_registration_code.Text = "1234-5678"; });
		dialogs.message_box(false);
		// register returns false and status is left at 1.
		Assert.False(Utils.CurrentOptions.xl.register());
		Assert.Equal(1, xl.status);

		// without the test's answer the key file is missing: the message, and the window that
		// was being shown closes
		MIRASUBPROLib.SubLibProClass.set_answer_for_test(-1);
		Quarador q2 = new Quarador();
		dialogs.message_box();
		q2.Show();
		Assert.Equal(-1, xl.status);
		Assert.True(files.wait(() => q2.IsDisposed));
	}

	[Fact]
	public void closing_with_changes_asks_and_saves()
	{
		string dir;
		Quarador q = start(out dir);
		q.mode = 'F';
		drag(q, 50, 50, 150, 80);
		dialogs.message_box();
		fx.call(q, "Quarador_Closing", q, new System.ComponentModel.CancelEventArgs());
		// After a field is placed, closing asks about the changes, and with the question answered
		// the layout is saved.
		Assert.True(File.Exists(dir + "/layout/form.xml"));
	}
}
