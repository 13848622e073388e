/*
 * Represents one debugging information entry decoded from a compilation unit's die bytes. Decode
 * reads the abbreviation code and takes the tag, children flag and attribute list from that
 * AbbrevTable entry. It then reads each value in declaration order through GetDieValue and returns
 * the bytes consumed, so CompilationUnit can step to the next die. Values are kept by name for
 * TryGetValue and in read order for Items. CheckRange guards the reads so that truncated data
 * raises InvalidDataException.
 */
using System;
using System.Collections.Generic;
using Quaneno.ElfFormat.DwarfFormat.Dies;
using Quaneno.ElfFormat.Visitors;
using System.IO;
using System.Text;

namespace Quaneno.ElfFormat.DwarfFormat
{
	public class Die
	{
		/// <summary>
		/// Decode fills this with Dictionary.Add, so an abbreviation that lists the same name twice
		/// throws ArgumentException; AddAttr overwrites instead.
		/// </summary>
		private readonly Dictionary<DwarfAttrName, IDieAttr> _attrs = new Dictionary<DwarfAttrName, IDieAttr>();
		private readonly List<IDieAttr> _attrValues = new List<IDieAttr>();
		private readonly List<Die> _child = new List<Die>();
		private int _abbrevNumber;

		public int Offset { get; set; }

		public List<Die> Child
		{
			get { return _child; }
		}

		public bool HasChild { get; private set; }

		public List<IDieAttr> Items
		{
			get { return _attrValues; }
		}

		public DwarfTag Tag { get; private set; }

		public bool TryGetValue(DwarfAttrName name, out IDieAttr attr)
		{
			return _attrs.TryGetValue(name, out attr);
		}


		[Obsolete("這會拋 exception, 改用 TryGet")]
		public IDieAttr this[DwarfAttrName idx]
		{
			get { return _attrs[idx]; }
		}

		public object Accept(IDebugInfoVisitor visitor)
		{
			return visitor.VisitDie(this);
		}

		public void AddAttr(DwarfAttrName tag, IDieAttr v)
		{
			_attrs[tag] = v;
			_attrValues.Add(v);
		}

		internal void Add(Die die)
		{
			_child.Add(die);
		}


		internal int Decode(byte[] data, int offset, AbbrevTable abbrevTable)
		{
			int len = 0;
			// A code beyond the table makes GetAbbrev throw IndexOutOfRangeException. Code 0 gives
			// the empty slot-0 item with no attributes, so that die is one byte long.
			_abbrevNumber = LEB128.DecodeUnsigned(data, offset);
			len += LEB128.GetLength(data, offset);
			AbbrevItem abbrev = abbrevTable.GetAbbrev(_abbrevNumber);
			Tag = abbrev.Tag;
			HasChild = abbrev.HasChildren;

			foreach (AttrPair attFrom in abbrev)
			{
				int ll;
				// Each value starts where the previous one ended, at offset + len within data.
				var value = GetDieValue(attFrom, data, offset + len, out ll);
				len += ll;
				_attrs.Add(attFrom.Name, value);
				_attrValues.Add(value);
			}
			return len;
		}

		private IDieAttr GetDieValue(AttrPair form, byte[] data, int offset, out int len)
		{
			// Codes that DwarfForm does not name return null with length 0, which puts every
			// following attribute of the record out of step.
			IDieAttr dieValue = null;
			len = 0;
			DwarfAttrName name = form.Name;
			switch (form.DataForm)
			{
				case DwarfForm.data1:
				case DwarfForm.flag:
				case DwarfForm.ref1:
					CheckRange(data, offset, 1);
					dieValue = new DataDieAttr { Name = name, Data = data[offset] };
					len = 1;
					break;
				case DwarfForm.flag_present:
					// flag_present has no bytes in the record; its presence means true.
					dieValue = new DataDieAttr { Name = name, Data = 1 };
					len = 0;
					break;
				case DwarfForm.udata:
					CheckRange(data, offset, 1);
					// CheckRange only ensures the first byte exists here.
					int uv = LEB128.DecodeUnsigned(data, offset);
					dieValue = new DataDieAttr { Name = name, Data = uv };
					len = LEB128.GetLength(data, offset);
					break;
				case DwarfForm.sdata:
					CheckRange(data, offset, 1);
					// The signed value is read through a reader over the remaining bytes, while
					// its length still comes from GetLength on the array.
					int sv = LEB128.Decode(new BinaryReader(new MemoryStream(data, offset, data.Length - offset)));
					dieValue = new DataDieAttr { Name = name, Data = sv };
					len = LEB128.GetLength(data, offset);
					break;
				case DwarfForm.data2:
				case DwarfForm.ref2:
					CheckRange(data, offset, 2);
					ushort v1 = BitConverter.ToUInt16(data, offset);
					dieValue = new DataDieAttr { Name = name, Data = v1 };
					len = 2;
					break;
				case DwarfForm.addr:
				case DwarfForm.data4:
				case DwarfForm.ref4:
				case DwarfForm.ref_addr:
				case DwarfForm.sec_offset:
					CheckRange(data, offset, 4);
					int v2 = BitConverter.ToInt32(data, offset);
					dieValue = new DataDieAttr { Name = name, Data = v2 };
					len = 4;
					break;
				case DwarfForm.data8:
					CheckRange(data, offset, 8);
					// Data holds the low 32 bits.
					int v4 = BitConverter.ToInt32(data, offset);
					dieValue = new DataDieAttr { Name = name, Data = v4 };
					len = 8;
					break;
				case DwarfForm.String:
					string str = GetString(data, offset, out len);
					dieValue = new StringDieAttr { Name = name, Value = str };
					break;
				case DwarfForm.strp:
					CheckRange(data, offset, 4);
					int v3 = BitConverter.ToInt32(data, offset);
					dieValue = new DataDieAttr { Name = name, Data = v3 };
					len = 4;
					break;
				case DwarfForm.block1:
					CheckRange(data, offset, 1);
					// block1 is one length byte followed by that many bytes: 03 AA BB CC gives 3
					// bytes of Data and len 4.
					len = data[offset];
					CheckRange(data, offset + 1, len);
					ByteArrayDieAttr dieValue2 = new ByteArrayDieAttr { Name = name };
					dieValue2.Data = new byte[len];
					Array.Copy(data, offset + 1, dieValue2.Data, 0, len);
					len = len + 1;
					dieValue = dieValue2;
					break;
				case DwarfForm.block2:
				case DwarfForm.block4:
					// block2 has a 2-byte length, block4 a 4-byte one.
					int width = form.DataForm == DwarfForm.block2 ? 2 : 4;
					CheckRange(data, offset, width);
					// For example, block2 bytes 02 00 11 22 give Data 11 22 and len 4.
					len = width == 2 ? BitConverter.ToInt16(data, offset) : BitConverter.ToInt32(data, offset);
					offset += width;
					CheckRange(data, offset, len);
					dieValue2 = new ByteArrayDieAttr { Name = name };
					dieValue2.Data = new byte[len];
					Array.Copy(data, offset, dieValue2.Data, 0, len);
					len = len + width;
					dieValue = dieValue2;
					break;
				case DwarfForm.block:
					CheckRange(data, offset, 1);
					// len ends as the size of the LEB128 length plus the data: 2 + 200 for a
					// 200-byte block.
					int length = LEB128.DecodeUnsigned(data, offset);
					len = LEB128.GetLength(data, offset);
					offset += len;
					CheckRange(data, offset, length);
					len = len + length;
					dieValue2 = new ByteArrayDieAttr { Name = name };
					dieValue2.Data = new byte[length];
					Array.Copy(data, offset, dieValue2.Data, 0, length);
					dieValue = dieValue2;
					break;
			}
			return dieValue;
		}

		private string GetString(byte[] data, int offset, out int len)
		{
			len = 0;
			CheckRange(data, offset, 0);
			// Scans for the zero terminator without passing the end of the array. If none is
			// found, InvalidDataException is thrown.
			while (offset + len < data.Length && data[offset + len] != 0)
			{
				len++;
			}
			if (offset + len >= data.Length)
				throw new InvalidDataException();
			// Bytes 61 62 00 give "ab", and len 3 once the terminator is counted.
			string str = Encoding.UTF8.GetString(data, offset, len);
			len = len + 1; // 這個字串尚有一個 \0 結尾
			return str;
		}

		private static void CheckRange(byte[] data, int offset, int count)
		{
			// Comparing count with data.Length - offset rather than offset + count avoids int
			// overflow. Offset equal to data.Length with count 0 passes.
			if (offset < 0 || count < 0 || offset > data.Length || count > data.Length - offset)
				throw new InvalidDataException();
		}
	}
}
