/*
 * Writes a debug entry that holds a bit field's bit offset and bit size, one byte each, in the
 * same order as its abbreviation.
 */
using Quaneno.ElfFormat.DwarfFormat;
using System.Diagnostics;
using System.IO;

namespace Quaneno.Assembly.Asm.BinFile.DwarfDie
{
	[DebuggerDisplay("CBitFieldDie {BitOffset}")]
	internal class CBitFieldDie : DieWriter
	{
		public byte BitOffset;
		public byte BitSize;

		public override AbbrevItem CreateAbbrevItem()
		{
			var attr = new AbbrevItem
			{
				Tag = DwarfTag.DW_TAG_base_type
			};
			attr.Add(DwarfAttrName.DW_AT_bit_offset, DwarfForm.Data1);
			attr.Add(DwarfAttrName.DW_AT_bit_size, DwarfForm.Data1);
			return attr;
		}

		protected override int GetDataLength()
		{
			// Two bytes, one for each Data1 attribute, in the order WriteData writes them.
			return 2;
		}

		protected override void WriteData(BinaryWriter writer)
		{
			writer.Write(BitOffset);
			writer.Write(BitSize);
		}
	}
}
