/*
 * Writes a DWARF member entry that holds a name, a one-byte offset within its parent, the
 * declaring file as a string and the declaring line as four bytes.
 */
using Quaneno.ElfFormat.DwarfFormat;
using System;
using System.Diagnostics;
using System.IO;
using System.Text;

namespace Quaneno.Assembly.Asm.BinFile.DwarfDie
{
	[DebuggerDisplay("CMemberDie {Name}")]
	internal class CMemberDie : DieWriter
	{
		public string Name;
		public byte MemberOffset;

		public string DeclFile;
		public int DeclLine;

		public override AbbrevItem CreateAbbrevItem()
		{
			var attr = new AbbrevItem
			{
				Tag = DwarfTag.DW_TAG_member,
				HasChildren = true
			};
			attr.Add(DwarfAttrName.DW_AT_name, DwarfForm.String);
			attr.Add(DwarfAttrName.DW_AT_data_member_location, DwarfForm.Data1);

			attr.Add(DwarfAttrName.DW_AT_decl_file, DwarfForm.String);
			attr.Add(DwarfAttrName.DW_AT_decl_line, DwarfForm.Data4);
			return attr;
		}

		protected override int GetDataLength()
		{
			// The 7 counts two string terminators, one offset byte and four line bytes. For Name
			// "x" and DeclFile "a.asm" the length is 7 + 1 + 5 = 13.
			return 7 + Encoding.UTF8.GetByteCount(Name) + Encoding.UTF8.GetByteCount(DeclFile);
		}

		protected override void WriteData(BinaryWriter writer)
		{
			// The field order must follow the attribute order in CreateAbbrevItem, because the
			// abbreviation tells readers how to decode these bytes.
			WriteString(writer, Name);
			writer.Write(MemberOffset);
			WriteString(writer, DeclFile);
			writer.Write(DeclLine);
		}
	}
}
