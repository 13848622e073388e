/*
 * Holds the start address, length, checksum and alignment flag of user-defined flash data, stored
 * in a chunk identified as EmbeddedFlashUserDefinedDataTransferInfo_Encrypt. Serialize writes the
 * version, three 32-bit values and a one-byte flag in that order. The reading constructor reads
 * the same fields from the chunk's payload, keeps any trailing bytes in ExtraData and restores the
 * reader's position afterwards.
 */
using Quaneno.Core;
using System.IO;
using System;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Factory;
using Quaneno.Util;

namespace Quaneno.Bin.Core
{
	public class QuanenoRiffEmbeddedFlashUserDefinedDataTransferInfo : ExternalRiffFormatSerializable
	{
		public uint UserDefinedDataStartAddress { get; set; }

		public uint UserDefinedDataLength { get; set; }

		public uint UserDefinedDataProgramChecksum { get; set; }

		public bool Alignment { get; set; }

		/// <summary>
		/// The version is written first, and on reading the alignment byte is read only when the
		/// version is above 0.
		/// </summary>
		public int EmbeddedFlashUserDefinedDataTransferInfoVer { get; internal set; } = 1;

		internal byte[] ExtraData { get; set; } = new byte[0];

		private readonly FormatException ErrorMessageException = new FormatException("not a embedded flash user defined data transfer format.");

		public QuanenoRiffEmbeddedFlashUserDefinedDataTransferInfo() { }

		internal override ChunkId ChunkId => ChunkId.EmbeddedFlashUserDefinedDataTransferInfo_Encrypt;

		public override long Serialize(RiffFileWriter writer)
		{
			long length = 0;
			length += writer.WriteValue32(EmbeddedFlashUserDefinedDataTransferInfoVer);
			length += writer.WriteValue32(UserDefinedDataStartAddress);
			length += writer.WriteValue32(UserDefinedDataLength);
			length += writer.WriteValue32(UserDefinedDataProgramChecksum);
			length += writer.WriteValue8(Alignment);
			return length;
		}

		public QuanenoRiffEmbeddedFlashUserDefinedDataTransferInfo(BinaryReader reader, RiffChunk infoChunk) : this()
		{
			try
			{
				long pos = reader.BaseStream.Position;
				reader.BaseStream.Position = infoChunk.StreamPosition;
				EmbeddedFlashUserDefinedDataTransferInfoVer = reader.ReadInt32();
				UserDefinedDataStartAddress = reader.ReadUInt32();
				UserDefinedDataLength = reader.ReadUInt32();
				// Only the low 24 bits of the stored checksum are kept, so 0x12345678 reads as
				// 0x345678.
				UserDefinedDataProgramChecksum = reader.ReadUInt32() & 0xffffff;
				if (EmbeddedFlashUserDefinedDataTransferInfoVer > 0)
				{
					Alignment = reader.ReadByte() == 0 ? false : true;
				}
				// Bytes still left before StreamPosition + Length are kept in ExtraData, and
				// Serialize does not write them.
				if (reader.BaseStream.Position < infoChunk.StreamPosition + infoChunk.Length)
				{
					ExtraData = reader.ReadBytes((int)(infoChunk.StreamPosition + infoChunk.Length - reader.BaseStream.Position));
				}
				infoChunk.EndChunk = true;
				reader.BaseStream.Position = pos;
			}
			catch { throw ErrorMessageException; }
		}
	}
}
