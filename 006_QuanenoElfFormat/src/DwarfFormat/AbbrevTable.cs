/*
 * Keeps one table's abbreviation declarations in a list whose position is the abbreviation code.
 * The constructor puts an item tagged empty in slot 0, so code 0, which ends a sibling list,
 * decodes as a die with tag empty and no children. Load fills the list from a stream, GetBytes
 * writes it back numbering items from 1, and GetAbbrev serves Die.Decode.
 */
using System;
using System.Collections.Generic;
using Quaneno.ElfFormat.Core;
using System.Linq;
using System.IO;

namespace Quaneno.ElfFormat.DwarfFormat
{
	/// <summary>
	/// Dwarf 中的 Abbreviations
	/// 是一個 "類別定義的集合"
	/// 本身沒有名字
	/// </summary>
	public class AbbrevTable
	{
		private readonly List<AbbrevItem> _abbrevTable = new List<AbbrevItem>();
		/// <summary>
		/// Lets Add return the existing code for an item it already holds. AbbrevItem overrides
		/// neither Equals nor GetHashCode, so items match by reference.
		/// </summary>
		private readonly Dictionary<AbbrevItem, int> _idx_map = new Dictionary<AbbrevItem, int>();

		public AbbrevTable()
		{
			AbbrevItem item = new AbbrevItem();
			item.Tag = DwarfTag.empty;
			_abbrevTable.Add(item);
		}

		internal int Add(AbbrevItem item)
		{
			if (_idx_map.ContainsKey(item))
				return _idx_map[item];
			_abbrevTable.Add(item);
			int idx = _abbrevTable.Count - 1;
			_idx_map.Add(item, idx);
			return idx;
		}

		internal void Load(BinaryReader reader)
		{
			int abbrev_number;
			int preNum = 0;
			while (true)
			{
				long pos = reader.BaseStream.Position;
				abbrev_number = LEB128.Decode(reader);
				// A code lower than the previous one ends the table. When that code is 1 the
				// stream is moved back so the next table can read it: codes 1, 2, 3, 1 load three
				// items and leave the reader at the last 1.
				if (preNum > abbrev_number)
				{
					// restore position
					if (abbrev_number == 1)
						reader.BaseStream.Seek(pos, SeekOrigin.Begin);
					break;
				}
				preNum = abbrev_number;

				AbbrevItem item = new AbbrevItem();
				item.Load(reader);
				_abbrevTable.Add(item);
				if (abbrev_number <= 0)
					break;
			}
		}

		internal byte[] GetBytes()
		{
			var ms = new MemoryStream();
			var writer = new BinaryWriter(ms);
			for (int i = 1; i < _abbrevTable.Count; ++i)
			{
				byte[] leb = LEB128.Encode(i).ToArray();
				writer.Write(leb);
				_abbrevTable[i].Serialize(writer);
			}

			writer.Write((byte)DwarfConst.DW_AT_null);
			ms.Seek(0, SeekOrigin.Begin);
			var data = new byte[ms.Length];
			ms.Read(data, 0, (int)ms.Length);
			ms.Close();
			return data;
		}

		internal AbbrevItem GetAbbrev(int abbrevNumber)
		{
			if (abbrevNumber < 0 || abbrevNumber >= _abbrevTable.Count)
				throw new IndexOutOfRangeException();
			return _abbrevTable[abbrevNumber];
		}

		internal int IndexOf(AbbrevItem abbrev)
		{
			return _abbrevTable.IndexOf(abbrev);
		}
	}
}
