/*
 * Base class for writing one die and its children. A subclass supplies the abbreviation, its data
 * length and its data bytes. GetLength and WriteBinary both cover the LEB128 abbreviation code,
 * then the data, then, when Abbrev.HasChildren, each child and a closing zero byte. The two must
 * agree byte for byte, because CompilationUnit.Serialize writes the unit length from GetLength
 * before WriteBinary runs.
 */
using System.Collections.Generic;
using Quaneno.ElfFormat.Core;
using System.IO;
using System.Linq;
using System.Text;
using Quaneno.ElfFormat.Sections;

namespace Quaneno.ElfFormat.DwarfFormat
{
	public abstract class DieWriter
	{
		internal List<DieWriter> Child = new List<DieWriter>();
		public int Offset;
		private int _abbrevIdx;
		private byte[] _abbrevLeb;
		private RelocSection _relSection = null;

		public int AbbrevIdx
		{
			get { return _abbrevIdx; }
			set { _abbrevIdx = value; }
		}

		public AbbrevItem Abbrev { get; set; }

		public void Add(DieWriter die)
		{
			Child.Add(die);
		}

		public int GetLength()
		{
			_abbrevLeb = LEB128.Encode(_abbrevIdx).ToArray();
			int length = _abbrevLeb.Length + GetDataLength();
			if (Abbrev.HasChildren)
			{
				foreach (DieWriter item in Child)
				{
					length += item.GetLength();
				}
				length++;
			}
			return length;
		}

		public void WriteBinary(BinaryWriter writer)
		{
			_abbrevLeb = LEB128.Encode(_abbrevIdx).ToArray();
			// Records where this die starts, counted from the start of the output stream.
			Offset = (int)writer.BaseStream.Position;
			writer.Write(_abbrevLeb);
			WriteData(writer);
			if (Abbrev.HasChildren)
			{
				foreach (DieWriter item in Child)
				{
					item.WriteBinary(writer);
				}
				writer.Write((byte)0);
			}
		}

		internal void SetRelocSection(RelocSection relSection)
		{
			_relSection = relSection;
		}

		protected void AddRel(int offset, int symbolIdx)
		{
			// A relocation is recorded only when SetRelocSection has supplied a section.
			if (_relSection != null)
				_relSection.Add(offset, symbolIdx, I386RelocationType.R_386_32);
		}

		protected void WriteString(BinaryWriter writer, string str)
		{
			writer.Write(Encoding.UTF8.GetBytes(str));
			writer.Write((byte)0);
		}
		public abstract AbbrevItem CreateAbbrevItem();

		protected abstract int GetDataLength();

		protected abstract void WriteData(BinaryWriter writer);
	}
}
