/*
 * Pairs an attribute name with the form its value is stored in, the unit an abbreviation
 * declaration is built from. Both are written and read as LEB128 values, name first, and a pair
 * whose two fields are null_ ends a declaration's list.
 */
using Quaneno.ElfFormat.Core;
using System.IO;
using System.Linq;
using System.Diagnostics;

namespace Quaneno.ElfFormat.DwarfFormat
{
	[DebuggerDisplay("AttrPair {Name}:{DataForm}")]
	public class AttrPair : IElfFormatData
	{
		internal AttrPair()
		{
			Initialization();
		}

		internal AttrPair(DwarfAttrName name, DwarfForm dataForm)
		{
			Name = name;
			DataForm = dataForm;
		}

		public DwarfAttrName Name { get; set; }

		public DwarfForm DataForm { get; set; }

		public void Serialize(BinaryWriter writer)
		{
			byte[] leb = LEB128.Encode((int)Name).ToArray();
			writer.Write(leb);

			leb = LEB128.Encode((int)DataForm).ToArray();
			writer.Write(leb);
		}

		public void Load(BinaryReader reader)
		{
			Name = (DwarfAttrName)LEB128.Decode(reader);
			DataForm = (DwarfForm)LEB128.Decode(reader);
		}

		public void Initialization()
		{
			Name = DwarfAttrName.null_;
			DataForm = DwarfForm.null_;
		}
	}
}
