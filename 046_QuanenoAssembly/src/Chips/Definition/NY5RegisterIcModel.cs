/*
 * XML-bound chip entry: a name attribute plus the register elements listed under it.
 */
using System;
using System.Xml.Serialization;
using System.Diagnostics;

namespace Quaneno.Assembly.Chips.Definition
{
	[Serializable, DebuggerDisplay("NY5RegisterIcModel {Name}")]
	public class NY5RegisterIcModel
	{
		[XmlAttribute("name")]
		public string Name;
		[XmlElement("register")]
		public NY5RegisterModel[] Regs;
	}
}
