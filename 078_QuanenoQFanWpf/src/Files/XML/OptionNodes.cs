/*
 * A dictionary from AttributeType to XmlNode, with no members of its own.
 */
using System.Collections.Generic;
using System.Xml;

namespace Quaneno.QFan.Wpf.Files.XML
{
	class OptionNodes : Dictionary<AttributeType, XmlNode>
	{
	}
}
