/*
 * Tests the lite viewer on layouts written by the designer's library: start saves one through
 * viewer_tests.layout and opens it. The tests check the form's controls, its print and preview
 * output, how a saved layout reads back, and the fit scale. Every test reads the layout through
 * xl, which follows Utils.CurrentOptions, so each test replaces the options before it loads
 * anything.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using ixraren;
using miraformviewlite;

public class lite_tests
{
	/// <summary>
	/// This is read anew on each use, so it follows whichever Options object the test last put in
	/// Utils.CurrentOptions.
	/// </summary>
	static ixraren.xlayout xl { get { return Utils.CurrentOptions.xl; } }

	// the lite viewer on a layout that the designer's library saved
	static lite_form start(out string dir)
	{
		// The layout is written through the other library's types, and then the ixraren options
		// are replaced, so xl starts fresh before the form is built from the folder and the name
		// form.
		dir = viewer_tests.layout();
		Utils.CurrentOptions = new ixraren.Options();
		return new lite_form(new string[] { dir + "/layout", "form" });
	}

	static void text_in_box(Bitmap a_page, ixraren.xlabel it)
	{
		// The expected font size is the item's size times the layout scale as a percentage: a 12
		// point font at scale 162 is looked for at 19.44.
		pages.text_in_box(a_page, pages.on_page(it.rect, xl.margins, xl.scale), it.text, it.font, it.font.Size * xl.scale / 100);
	}

	[Fact]
	public void starts_on_a_layout_shows_its_label_and_prints_what_was_typed()
	{
		string dir;
		lite_form f = start(out dir);
		// 400 is the width of the picture that viewer_tests.layout saves with the layout.
		Assert.Equal(400, xl.bmorig.Width);
		TextBox[] boxes = f.img_panel.Controls.OfType<TextBox>().ToArray();
		// The saved layout has three fields and one label, so there are three boxes and a single
		// Label.
		Assert.Equal(3, boxes.Length);
		Label l = f.img_panel.Controls.OfType<Label>().Single();
		Assert.Equal("label", l.Text);
		f.Show();
		try
		{
			Assert.True(files.shows_text(l), "the label shows no text");

			// printed with no preview before it, at the fit scale that the preview then shows
			string mark = "Q" + Guid.NewGuid().ToString("N").Substring(0, 8);
			// A random mark makes the typed text unique, so the xfield that took it from box 1 can
			// be picked out with Single.
			boxes[1].Text = mark;
			f.print();
			Bitmap[] printed = pages.printed(mark);
			Bitmap[] shown = null;
			fx.answer<ixraren.PrintPreviewForm>(p => shown = pages.shown(p.PreviewControl));
			f.print_preview();
			Assert.Single(shown);
			ixraren.xlabel typed = xl.xitems.OfType<ixraren.xfield>().Single(it => it.text == mark);
			ixraren.xlabel label = xl.xitems.OfType<ixraren.xlabel>().Single(it => it.text == "label");
			text_in_box(shown[0], typed);
			text_in_box(shown[0], label);
			Assert.Single(printed);
			text_in_box(printed[0], typed);
			text_in_box(printed[0], label);
		}
		finally { f.Close(); }
	}

	[Fact]
	public void without_a_picture_print_preview_does_nothing()
	{
		string dir = viewer_tests.layout();
		Utils.CurrentOptions = new ixraren.Options();
		// The name missing is not among the saved layouts, so there is no picture, and
		// print_preview must open no preview window.
		lite_form f = new lite_form(new string[] { dir + "/layout", "missing" });
		bool opened = false;
		fx.answer<ixraren.PrintPreviewForm>(p => opened = true);
		f.print_preview();
		Assert.False(opened);
	}

	[Fact]
	public void layout_read_takes_the_page_settings_and_the_items()
	{
		string dir = fx.begin();
		// The layout is built and saved with the fenberia types and read back with the ixraren
		// ones, so the file is carried from one library to the other.
		fenberia.xlayout fl = fenberia.Utils.CurrentOptions.xl;
		fl.xname = "form";
		fl.HasBackground = true;
		fl.fit = false;
		fl.scale = 80;
		fl.PrintBackground = false;
		fl.margins = new System.Drawing.Printing.Margins(50, 60, 70, 80);
		fenberia.xfield ff = new fenberia.xfield();
		ff.rect = new Rectangle(10, 20, 30, 40);
		ff.text = "text";
		ff.font = new Font("Arial", 12, FontStyle.Bold);
		ff.color = Color.FromArgb(255, 1, 2, 3);
		ff.TextAlignment = HorizontalAlignment.Right;
		fl.xitems.Add(ff);
		fl.xitems.Add(new fenberia.xlabel());
		fenberia.Utils.save_layout(fl);

		// The options are fresh before loading, so the values asserted below come from the saved
		// file and not from the layout built above.
		Utils.CurrentOptions = new ixraren.Options();
		Utils.load_layout(dir + "/layout", "form");
		Assert.True(xl.HasBackground);
		Assert.False(xl.fit);
		Assert.False(xl.PrintBackground);
		Assert.Equal(80, xl.scale);
		Assert.Equal(new System.Drawing.Printing.Margins(50, 60, 70, 80), xl.margins);
		Assert.Equal(2, xl.xitems.Count);
		ixraren.xfield f = (ixraren.xfield)xl.xitems[0];
		Assert.Equal(new Rectangle(10, 20, 30, 40), f.rect);
		Assert.Equal("text", f.text);
		Assert.Equal(12, f.font.Size);
		Assert.True(f.font.Bold);
		Assert.Equal(Color.FromArgb(255, 1, 2, 3), f.color);
		// written back, the colour is kept
		System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
		ixraren.xfield back = new ixraren.xfield();
		back.from_xml(f.to_xml(doc));
		Assert.Equal(f.color, back.color);
		Assert.Equal(HorizontalAlignment.Right, f.TextAlignment);
		Assert.IsType<ixraren.xlabel>(xl.xitems[1]);
	}

	[Fact]
	public void calc_scale_fits_the_picture_to_the_page_when_fit_is_on()
	{
		Utils.CurrentOptions = new ixraren.Options();
		xl.bmorig = new Bitmap(400, 300);
		xl.PageSetup.PaperSize = new System.Drawing.Printing.PaperSize("test", 850, 1100);
		// The expected values fit an 850 by 1100 page less 100 on each side, giving 650 by 900,
		// with the smaller ratio to the picture taken and truncated: 650/400 gives 162 and
		// 900/1000 gives 90.
		xl.calc_scale();
		Assert.Equal(162, xl.scale);
		xl.bmorig = new Bitmap(300, 1000);
		xl.calc_scale();
		Assert.Equal(90, xl.scale);
		// With fit off, calc_scale keeps the scale that was set.
		xl.fit = false;
		xl.scale = 50;
		xl.calc_scale();
		Assert.Equal(50, xl.scale);
	}
}
