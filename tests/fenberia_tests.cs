/*
 * Checks helpers of the fenberia library: which files count as layouts, the inch text of margins,
 * and the quoting of fields in a CSV row.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Xunit;
using fenberia;

public class fenberia_tests
{
	[Fact]
	public void layout_list_holds_the_xml_layouts_only()
	{
		string dir = fx.begin();
		// Only names with one dot and a lower-case .xml ending are listed, without the ending, so
		// c.img, d.e.xml and f.XML drop out; the sort fixes the order.
		foreach (string n in new string[] { "a.xml", "b.xml", "c.img", "d.e.xml", "f.XML" }) File.WriteAllText(dir + "/layout/" + n, "");
		System.Collections.ArrayList l = Utils.get_layout_list();
		l.Sort();
		Assert.Equal(new object[] { "a", "b" }, l.ToArray());
	}

	[Fact]
	public void margins_show_in_inches_and_read_back_in_hundredths()
	{
		System.Globalization.CultureInfo c = System.Threading.Thread.CurrentThread.CurrentCulture;
		// The invariant culture fixes the decimal separator at a point; the caller's culture comes
		// back in finally.
		System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
		try
		{
			Assert.Equal("1.05", Utils.to_inch(105));
			Assert.Equal("12.34", Utils.to_inch(1234));
			Assert.Equal(125, Utils.from_inch("1.25"));
			Assert.Equal(105, Utils.from_inch(Utils.to_inch(105)));
			Assert.Equal(0, Utils.from_inch("x"));
		}
		finally { System.Threading.Thread.CurrentThread.CurrentCulture = c; }
	}

	[Fact]
	public void csv_row_doubles_a_quote_in_a_field()
	{
		string dir = fx.begin();
		xfield f = new xfield();
		f.text = "say \"hi\"";
		Utils.CurrentOptions.xl.xitems.Add(f);
		Utils.CurrentOptions.xl.save_csv(dir + "/out.csv");
		// A field holding quotes is wrapped in quotes with each inner quote doubled, and a comma
		// follows it.
		Assert.Equal("\"say \"\"hi\"\"\",", File.ReadAllText(dir + "/out.csv").TrimEnd());
	}
}
