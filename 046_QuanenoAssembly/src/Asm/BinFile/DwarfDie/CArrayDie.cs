/*
 * Writes a DWARF array type entry that has children and carries only its element count, as a
 * four-byte value.
 */
using Quaneno.ElfFormat.DwarfFormat;
using System.Diagnostics;
using System.IO;

namespace Quaneno.Assembly.Asm.BinFile.DwarfDie
{
	[DebuggerDisplay("CArrayDie {ElementCount}")]
	internal class CArrayDie : DieWriter
	{
		public int ElementCount;

		public override AbbrevItem CreateAbbrevItem()
		{
			var attr = new AbbrevItem
			{
				Tag = DwarfTag.DW_TAG_array_type,
				HasChildren = true
			};
			attr.Add(DwarfAttrName.DW_AT_count, DwarfForm.Data4);
			return attr;
		}

		protected override int GetDataLength()
		{
			// Matches the Data4 form: ElementCount is an int, so BinaryWriter writes exactly four
			// bytes.
			return 4;
		}

		protected override void WriteData(BinaryWriter writer)
		{
			writer.Write(ElementCount);
		}
	}
}
