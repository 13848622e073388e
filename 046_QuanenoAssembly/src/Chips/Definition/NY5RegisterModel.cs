/*
 * XML-bound register: address and name come from attributes, with the address kept as the text
 * written there; bit elements fill Bits.
 */
using System;
using System.Diagnostics;
using System.Xml.Serialization;

namespace Quaneno.Assembly.Chips.Definition
{
	[Serializable, DebuggerDisplay("NY5RegisterModel {Name} - {Address}")]
	public class NY5RegisterModel
	{
		[XmlAttribute("address")]
		public string Address;
		[XmlAttribute("name")]
		public string Name;
		[XmlElement("bit")]
		public NY5RegisterBitModel[] Bits;
	}
}
