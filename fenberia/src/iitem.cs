using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace fenberia
{
	/// <summary>
	/// Implementations must support Clone through ICloneable.
	/// </summary>
	public interface iitem : ICloneable
	{
		int		get_xtype(); // type of the object
		Rectangle rect { get; set; }
		bool	IsSelected { get; set; }
		int		xorder { get; set;} // ordering, used for sorting
		[System.ComponentModel.Browsable(false)]
		Color	SelectedColor { get; }
		[System.ComponentModel.Browsable(false)]
		Color	c_box { get; }

		// serialize
		void from_xml(System.Xml.XmlNode a_node);
		/// <summary>
		/// The node must be created from doc so the caller can append it to that document.
		/// </summary>
		System.Xml.XmlNode to_xml(System.Xml.XmlDocument doc);
		string to_csv();

		// draw
		void draw(Graphics g, int a_zoom, bool draw_box);
		/// <summary>
		/// Draws at origin x0, y0 with the given scale, unlike draw, which takes a zoom.
		/// </summary>
		void print(Graphics g, int x0, int y0, int scalse);
		int check(int x, int y);

		// misc
		void add_to_panel(Panel a_panel);
		void rotate_cw(int old_x, int old_y);
		void rotate_ccw(int old_x, int old_y);
		void from_form(); // read parameters from form
	} 
}
