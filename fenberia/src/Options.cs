using System;
using System.Xml.Serialization;

namespace fenberia
{
	/// <summary>
	/// Main options object (options.xml): the current layout and its undo history. Neither is
	/// written to options.xml, the layout has its own file.
	/// </summary>
	[Serializable]
	public class Options
	{
		[XmlIgnore]
		public xlayout xl = new xlayout();
		[XmlIgnore]
		public UndoManager undo = new UndoManager();
	}
}
