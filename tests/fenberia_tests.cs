using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Xunit;
using fenberia;

public class fenberia_tests
{
	static xlayout xl { get { return Utils.CurrentOptions.xl; } }

	static xlabel item(xlabel it, int x, int y, int w, int h, bool sel)
	{
		it.Bounds = new Rectangle(x, y, w, h);
		it.IsSelected = sel;
		xl.xitems.Add(it);
		return it;
	}

	[Fact]
	public void layout_xml_round_trip_keeps_page_settings_and_items()
	{
		string dir = fx.begin();
		xl.xname = "form";
		xl.HasBackground = true;
		xl.fit = false;
		xl.scale = 75;
		xl.PrintBackground = false;
		xl.TileX = 2;
		xl.TileY = 3;
		xl.margins = new System.Drawing.Printing.Margins(10, 20, 30, 40);
		xl.default_color = Color.FromArgb(255, 9, 8, 7);
		xlabel f = item(new xfield(), 10, 20, 30, 40, false);
		f.text = "text";
		f.font = new Font("Arial", 12, FontStyle.Bold | FontStyle.Italic);
		f.color = Color.FromArgb(255, 1, 2, 3);
		f.TextAlignment = HorizontalAlignment.Center;
		f.xorder = 4;
		item(new xlabel(), 50, 60, 70, 80, false).text = "label";
		Utils.save_layout(xl);

		Utils.CurrentOptions = new Options();
		xlayout l = Utils.load_layout("form");
		Assert.Same(xl, l);
		Assert.True(l.HasBackground);
		Assert.False(l.fit);
		Assert.Equal(75, l.scale);
		Assert.False(l.PrintBackground);
		Assert.Equal(2, l.TileX);
		Assert.Equal(3, l.TileY);
		Assert.Equal(new System.Drawing.Printing.Margins(10, 20, 30, 40), l.margins);
		Assert.Equal(Color.FromArgb(255, 9, 8, 7), l.default_color);
		Assert.Equal(2, l.xitems.Count);
		xfield g = Assert.IsType<xfield>(l.xitems[0]);
		Assert.Equal(new Rectangle(10, 20, 30, 40), g.Bounds);
		Assert.Equal("text", g.text);
		Assert.Equal(12, g.font.Size);
		Assert.Equal(FontStyle.Bold | FontStyle.Italic, g.font.Style);
		Assert.Equal(Color.FromArgb(255, 1, 2, 3), g.color);
		Assert.Equal(HorizontalAlignment.Center, g.TextAlignment);
		Assert.Equal(4, g.xorder);
		xlabel h = Assert.IsType<xlabel>(l.xitems[1]);
		Assert.Equal("label", h.text);
		Assert.Equal(-1, h.xorder);
	}

	[Fact]
	public void layout_list_holds_the_xml_layouts_only()
	{
		string dir = fx.begin();
		foreach (string n in new string[] { "a.xml", "b.xml", "c.img", "d.e.xml", "f.XML" }) File.WriteAllText(dir + "/layout/" + n, "");
		System.Collections.ArrayList l = Utils.get_layout_list();
		l.Sort();
		Assert.Equal(new object[] { "a", "b" }, l.ToArray());
	}

	[Fact]
	public void undo_steps_back_to_the_first_snapshot_and_a_new_edit_ends_redo()
	{
		fx.begin();
		UndoManager u = Utils.CurrentOptions.undo;
		u.Save();
		Assert.False(u.CanUndo());
		item(new xfield(), 1, 1, 5, 5, false);
		u.Save();
		item(new xfield(), 2, 2, 5, 5, false);
		u.Save();
		u.Undo();
		Assert.Single(xl.xitems);
		u.Undo();
		Assert.Empty(xl.xitems);
		u.Undo();
		Assert.Empty(xl.xitems);
		Assert.True(u.CanRedo());
		u.Redo();
		Assert.Single(xl.xitems);

		item(new xlabel(), 3, 3, 5, 5, false);
		u.Save();
		Assert.False(u.CanRedo());
		u.Undo();
		Assert.Single(xl.xitems);
		Assert.IsType<xfield>(xl.xitems[0]);
	}

	[Fact]
	public void undo_snapshots_are_copies_of_the_items()
	{
		fx.begin();
		xlabel a = item(new xfield(), 10, 10, 20, 20, false);
		a.text = "before";
		Utils.CurrentOptions.undo.Save();
		a.text = "after";
		a.Bounds = new Rectangle(50, 50, 20, 20);
		Utils.CurrentOptions.undo.Save();
		Utils.CurrentOptions.undo.Undo();
		xlabel b = (xlabel)xl.xitems[0];
		Assert.NotSame(a, b);
		Assert.Equal("before", b.text);
		Assert.Equal(new Rectangle(10, 10, 20, 20), b.Bounds);
	}

	[Fact]
	public void align_and_size_move_the_selected_to_the_outermost_and_stay_in_the_picture()
	{
		fx.begin();
		xl.bmorig = new Bitmap(400, 300);
		xlabel a = item(new xfield(), 100, 50, 40, 20, true);
		xlabel b = item(new xlabel(), 150, 90, 60, 30, true);
		xlabel c = item(new xfield(), 5, 5, 10, 10, false);
		xl.AlignRight();
		Assert.Equal(210, a.Bounds.Right);
		Assert.Equal(210, b.Bounds.Right);
		xl.AlignLeft();
		Assert.Equal(150, a.Bounds.X);
		xl.AlignTop();
		Assert.Equal(50, b.Bounds.Y);
		xl.AlignBottom();
		Assert.Equal(80, a.Bounds.Bottom);
		xl.SameWidthMin();
		Assert.Equal(40, b.Bounds.Width);
		xl.SameHeightMax();
		Assert.Equal(30, a.Bounds.Height);
		xl.SameHeightMin();
		Assert.Equal(30, b.Bounds.Height);
		Assert.Equal(new Rectangle(5, 5, 10, 10), c.Bounds);

		// the widest reaches past the picture's right edge: it is cut back to the edge
		b.Bounds = new Rectangle(380, 50, 10, 20);
		a.Bounds = new Rectangle(100, 50, 100, 20);
		xl.SameWidthMax();
		Assert.Equal(100, a.Bounds.Width);
		Assert.Equal(399, b.Bounds.Right);
	}

	[Fact]
	public void fit_to_page_picks_the_largest_scale_within_the_margins()
	{
		fx.begin();
		xl.bmorig = new Bitmap(400, 300);
		xl.PageSetup.PaperSize = new System.Drawing.Printing.PaperSize("test", 850, 1100);
		xl.calc_scale();
		Assert.Equal(162, xl.scale);
		xl.TileY = 4;
		xl.calc_scale();
		Assert.Equal(75, xl.scale);
		xl.fit = false;
		xl.scale = 50;
		xl.calc_scale();
		Assert.Equal(50, xl.scale);
	}

	[Fact]
	public void margins_show_in_inches_and_read_back_in_hundredths()
	{
		System.Globalization.CultureInfo c = System.Threading.Thread.CurrentThread.CurrentCulture;
		System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
		try
		{
			Assert.Equal("1.05", Utils.to_inch(105));
			Assert.Equal("12.34", Utils.to_inch(1234));
			Assert.Equal(125, Utils.from_inch("1.25"));
			Assert.Equal(0, Utils.from_inch("x"));
		}
		finally { System.Threading.Thread.CurrentThread.CurrentCulture = c; }
	}
}
