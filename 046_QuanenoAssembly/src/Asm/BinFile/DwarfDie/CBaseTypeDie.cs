/*
 * Writes a base type entry whose name is always the fixed string in NAME, with its size and
 * encoding taken from the fields.
 */
using Quaneno.ElfFormat.DwarfFormat;
using System;
using System.Diagnostics;
using System.IO;
using System.Text;

namespace Quaneno.Assembly.Asm.BinFile.DwarfDie
{
	[DebuggerDisplay("CBaseTypeDie {ByteSize}")]
	internal class CBaseTypeDie : DieWriter
	{
		const string NAME = "int";

		public byte ByteSize;
		/// <summary>
		/// Because this field is named Encoding, GetDataLength must use the full name
		/// System.Text.Encoding to reach the type.
		/// </summary>
		public byte Encoding;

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
			// The fixed name is 3 UTF-8 bytes, so the length is 3 + 3 = 6: the name, its
			// terminator, the size and the encoding.
			return 3 + System.Text.Encoding.UTF8.GetByteCount(NAME);
		}

		protected override void WriteData(BinaryWriter writer)
		{
			WriteString(writer, NAME);
			writer.Write(ByteSize);
			writer.Write(Encoding);
		}
	}
}
