/*
 * Writes a DWARF base type entry that holds a name string, a one-byte size and a one-byte
 * encoding; the length it reports must equal the bytes WriteData emits.
 */
using Quaneno.ElfFormat.DwarfFormat;
using System;
using System.Diagnostics;
using System.IO;
using System.Text;

namespace Quaneno.Assembly.Asm.BinFile.DwarfDie
{
	[DebuggerDisplay("BaseTypeDie {Name}")]
	internal class BaseTypeDie : DieWriter
	{
		public byte ByteSize;
		public byte EncodingType;
		public string Name;

		public override AbbrevItem CreateAbbrevItem()
		{
			var attr = new AbbrevItem
			{
				Tag = DwarfTag.DW_TAG_base_type
			};
			attr.Add(DwarfAttrName.DW_AT_name, DwarfForm.String);
			attr.Add(DwarfAttrName.DW_AT_byte_size, DwarfForm.Data1);
			attr.Add(DwarfAttrName.DW_AT_encoding, DwarfForm.Data1);
			return attr;
		}

		protected override int GetDataLength()
		{
			// The 3 counts the name's terminating zero plus the two one-byte fields. For Name
			// "char" this gives 3 + 4 = 7 bytes.
			return 3 + Encoding.UTF8.GetByteCount(Name);
		}

		protected override void WriteData(BinaryWriter writer)
		{
			// The write order must match the attribute order in CreateAbbrevItem.
			WriteString(writer, Name);
			writer.Write(ByteSize);
			writer.Write(EncodingType);
		}
	}
}
