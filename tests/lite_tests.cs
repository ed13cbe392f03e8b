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
	static ixraren.xlayout xl { get { return u.xo.xl; } }

	// the lite viewer on a layout that the designer's library saved
	static lite_form start(out string dir)
	{
		dir = viewer_tests.layout();
		u.xo = new ixraren.Options();
		return new lite_form(new string[] { dir + "/layout", "form" });
	}

	[Fact]
	public void starts_on_a_layout_and_prints_what_was_typed()
	{
		string dir;
		lite_form f = start(out dir);
		Assert.Equal(400, xl.bmorig.Width);
		TextBox[] boxes = f.img_panel.Controls.OfType<TextBox>().ToArray();
		Assert.Equal(3, boxes.Length);
		Assert.Equal("label", f.img_panel.Controls.OfType<Label>().Single().Text);
		boxes[1].Text = "typed";

		bool shown = false;
		fx.answer<ixraren.PrintPreviewForm>(p => { p.PreviewControl.Refresh(); shown = p.PreviewControl.Document == xl.pd; });
		f.print_preview();
		Assert.True(shown);
		Assert.Contains(xl.xitems.OfType<ixraren.xfield>(), it => it.text == "typed");

		int before = files.printed();
		f.print();
		Assert.True(files.wait(() => files.printed() > before), "no PDF from the printer");
	}

	[Fact]
	public void layout_read_takes_the_page_settings_and_the_items()
	{
		string dir = fx.begin();
		fenberia.xlayout fl = fenberia.Utils.CurrentOptions.xl;
		fl.xname = "form";
		fl.HasBackground = true;
		fl.fit = false;
		fl.scale = 80;
		fl.PrintBackground = false;
		fl.margins = new System.Drawing.Printing.Margins(50, 60, 70, 80);
		fenberia.xfield ff = new fenberia.xfield();
		ff.Bounds = new Rectangle(10, 20, 30, 40);
		ff.text = "text";
		ff.font = new Font("Arial", 12, FontStyle.Bold);
		ff.color = Color.FromArgb(255, 1, 2, 3);
		ff.TextAlignment = HorizontalAlignment.Right;
		fl.xitems.Add(ff);
		fl.xitems.Add(new fenberia.xlabel());
		fenberia.Utils.save_layout(fl);

		u.xo = new ixraren.Options();
		u.load_layout(dir + "/layout", "form");
		Assert.True(xl.bg);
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
		Assert.Equal(HorizontalAlignment.Right, f.TextAlignment);
		Assert.IsType<ixraren.xlabel>(xl.xitems[1]);
	}

	[Theory]
	[InlineData(100, 100, 4)]
	[InlineData(102, 140, 2)]
	[InlineData(99, 120, 7)]
	[InlineData(160, 97, 3)]
	[InlineData(158, 142, 1)]
	[InlineData(163, 120, 5)]
	[InlineData(130, 143, 6)]
	[InlineData(130, 98, 8)]
	[InlineData(130, 120, 0)]
	[InlineData(170, 120, -1)]
	[InlineData(130, 150, -1)]
	public void check_gives_corner_edge_inside_and_miss_codes(int x, int y, int code)
	{
		u.xo = new ixraren.Options();
		ixraren.xlabel l = new ixraren.xlabel();
		l.rect = new Rectangle(100, 100, 60, 40);
		Assert.Equal(code, l.check(x, y));
	}

	[Fact]
	public void calc_scale_fits_the_picture_to_the_page_when_fit_is_on()
	{
		u.xo = new ixraren.Options();
		xl.bmorig = new Bitmap(400, 300);
		xl.pgs.PaperSize = new System.Drawing.Printing.PaperSize("test", 850, 1100);
		xl.calc_scale();
		Assert.Equal(162, xl.scale);
		xl.bmorig = new Bitmap(300, 1000);
		xl.calc_scale();
		Assert.Equal(90, xl.scale);
		xl.fit = false;
		xl.scale = 50;
		xl.calc_scale();
		Assert.Equal(50, xl.scale);
	}
}
