/*
 * Defines a cloneable drawable item contract: XML load and save, zoomed drawing with selection,
 * printing, point hit-testing, and editing through a Windows Forms panel.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;


namespace ixraren
{
	public interface iitem: ICloneable
	{
		void from_xml(XmlNode a_node);
		XmlNode to_xml(XmlDocument doc);
		void draw(System.Drawing.Graphics g,bool is_sel,int a_zoom);
		void print(System.Drawing.Graphics g);
		int check(int x,int y);
		/// <summary>
		/// Browsable(false) keeps these colors out of a PropertyGrid showing the item.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		System.Drawing.Color c_sel {get;}
		[System.ComponentModel.Browsable(false)]
		System.Drawing.Color c_box {get;}
		Rectangle rect {get;set;}
		void add_to_panel(Panel a_panel);
		void from_form();
	}
}
