/*
 * XML-bound bit of a register: its name and offset are both read from attributes.
 */
using System;
using System.Diagnostics;
using System.Xml.Serialization;

namespace Quaneno.Assembly.Chips.Definition
{
	[Serializable, DebuggerDisplay("NY5RegisterBitModel {Name} - {Offset}")]
	public class NY5RegisterBitModel
	{
		[XmlAttribute("name")]
		public string Name;
		[XmlAttribute("offset")]
		public int Offset;
	}
}
