using System;
using System.Drawing;

namespace ixraren
{
	// the rest of xlabel: copies, and the iitem name of its selection colour
	public partial class xlabel
	{
		protected void CopyTo (xlabel it)
		{
			it.m_font = m_font;
			it.m_rect = m_rect;
			it.m_text = m_text;
			it.m_align = m_align;
			it.m_color = m_color;
		}
		[System.ComponentModel.Browsable(false)]
		public Color SelectionColor
		{
			get { return c_sel; }
		}
	}
}
