/*
 * Reads and writes one compilation unit of debug info. On reading, Load takes the header and keeps
 * the raw die bytes. Decode must then be called with the matching abbreviation table to build a
 * tree of Die objects. On writing, DieWriter trees are added and Serialize emits the header, with
 * a length taken from their sizes, followed by their bytes.
 */
using System;
using System.Collections.Generic;
using Quaneno.ElfFormat.Core;
using System.IO;
using Quaneno.ElfFormat.Visitors;
using System.Linq;

namespace Quaneno.ElfFormat.DwarfFormat
{
	/// <summary>
	/// Dwarf 的編譯單位
	/// </summary>
	public class CompilationUnit : IElfFormatData
	{
		private byte[] _data;
		private readonly List<Die> _dieList = new List<Die>();
		private readonly List<DieWriter> _dieWriters = new List<DieWriter>();

		public CompilationUnit()
		{
			Initialization();
		}

		public int Count
		{
			get { return _dieList.Count; }
		}

		internal CompilationUnitHeader Header { get; set; }

		public Die this[int idx]
		{
			get { return _dieList[idx]; }
		}

		public void Accept(IDebugInfoVisitor visitor)
		{
			visitor.VisitCompilationUnit(this);
		}

		public void Add(DieWriter die)
		{
			_dieWriters.Add(die);
		}

		public void Initialization()
		{
			Header = new CompilationUnitHeader();
		}

		public void Load(BinaryReader reader)
		{
			Header.Load(reader);
			if (Header.UnitLength < 7)
				throw new InvalidDataException();
			// UnitLength counts the bytes after its own field, and the rest of the header is 7
			// bytes (version 2, abbreviation offset 4, address size 1). A UnitLength of 107
			// therefore leaves 100 bytes of dies.
			int dataLength = Header.UnitLength - 7;
			Stream stream = reader.BaseStream;
			if (stream.CanSeek && dataLength > stream.Length - stream.Position)
				throw new InvalidDataException();
			_data = new byte[dataLength];
			reader.Read(_data, 0, _data.Length);
		}

		public void Serialize(BinaryWriter writer)
		{
			int dataLen = _dieWriters.Sum(dieBase => dieBase.GetLength());
			Header.UnitLength += dataLen;
			Header.Serialize(writer);
			foreach (DieWriter item in _dieWriters)
			{
				item.WriteBinary(writer);
			}
		}

		internal void Decode(AbbrevTable abbrevTable)
		{
			int offset = 0;
			var parentStack = new Stack<Die>();
			while (offset < _data.Count())
			{
				var die = new Die();
				// Offsets count from the unit start, so the 11-byte header is added;
				// DieVariableVisitor uses these offsets as keys for type lookups.
				die.Offset = offset + 11;
				offset += die.Decode(_data, offset, abbrevTable);
				if (parentStack.Count > 0)
				{
					Die parent = parentStack.Peek();
					if (die.Tag != DwarfTag.empty)
						parent.Add(die);
					if (die.HasChild)
						parentStack.Push(die);
					// A die with tag empty comes from code 0 and closes the current parent's child
					// list; it is never stored as a child.
					if (die.Tag == DwarfTag.empty)
						parentStack.Pop();
				}
				else
				{
					_dieList.Add(die);
					if (die.HasChild)
						parentStack.Push(die);
				}
			}
		}
	}
}
