/*
 * Holds the fixed 32-bit compilation unit header: a 4-byte unit length, 2-byte version, 4-byte
 * abbreviation offset and 1-byte address size, 11 bytes in all, read and written in that order.
 */
using System;
using Quaneno.ElfFormat.Core;
using System.IO;

namespace Quaneno.ElfFormat.DwarfFormat
{
	/// <summary>
	/// CompilationUnit Header
	/// 全面性的規範了編譯單位是 32bits
	/// 該篇 46 頁
	/// </summary>
	internal class CompilationUnitHeader : IElfFormatData
	{
		internal CompilationUnitHeader()
		{
			Initialization();
		}

		internal int UnitLength { get; set; }

		internal ushort Version { get; set; }

		internal int DebugAbbrevOffset { get; set; }

		internal byte AddressSize { get; set; }

		public void Initialization()
		{
			// Starts at 7, the header bytes after the length field, so CompilationUnit.Serialize
			// only adds die lengths to it.
			UnitLength = 7;
			Version = 2;
			AddressSize = 4;
		}

		public void Serialize(BinaryWriter writer)
		{
			writer.Write(UnitLength);
			writer.Write(Version);
			writer.Write(DebugAbbrevOffset);
			writer.Write(AddressSize);
		}

		public void Load(BinaryReader reader)
		{
			UnitLength = reader.ReadInt32();
			Version = reader.ReadUInt16();
			DebugAbbrevOffset = reader.ReadInt32();
			AddressSize = reader.ReadByte();
		}
	}
}
