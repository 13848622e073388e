/*
 * Reads and writes one signal section record in this order: a file name, then the 64-bit play
 * time, jump ROM size, section ROM count and ROM size, a section type byte, an OTP ROM size and a
 * start address. Reading starts at the reader's current position, so the caller must place the
 * stream at the record.
 */
using Quaneno.Bin.Utils;
using Quaneno.Core;
using System;
using System.IO;
using System.Linq;

namespace Quaneno.Bin.Core
{
	internal class QuanenoRiffSignalSection : IRiffFormatSerializable
	{
		internal NY1SignalSection SignalSection { get; } = new NY1SignalSection();
		internal QuanenoRiffSignalSection(NY1SignalSection signalSection) => SignalSection = signalSection;
		private readonly FormatException ErrorMessageException = new FormatException("not a signal section format.");
		internal QuanenoRiffSignalSection(BinaryReader reader, int norriTecBinFileFormatVer) {
			try {
				SignalSection.FileName = BinFiles.ReadString(reader);
				SignalSection.PlayTime = reader.ReadInt64();
				SignalSection.JumpRomSize = reader.ReadInt64();
				SignalSection.SectionRomCount = reader.ReadInt64();
				SignalSection.RomSize = reader.ReadInt64();
				SignalSection.SectionType = reader.ReadByte();
				// The stored type byte is consumed but replaced: a nonzero RomSize gives type 0
				// and a RomSize of 0 gives type 1, and Serialize writes this derived value.
				SignalSection.SectionType = (byte)(SignalSection.RomSize != 0L ? 0 : 1);
				SignalSection.OtpRomSize = reader.ReadInt64();
				SignalSection.StartAddress = reader.ReadInt64();
			} catch {
				throw ErrorMessageException;
			} finally {
				if (new object[] {
					SignalSection.FileName,
					SignalSection.PlayTime,
					SignalSection.JumpRomSize,
					SignalSection.SectionRomCount,
					SignalSection.RomSize,
					SignalSection.StartAddress,
					SignalSection.SectionType,
				}.Any(obj => null == obj)) {
					throw ErrorMessageException;
				}
			}
		}
		public long Serialize(RiffFileWriter writer) => 0L +
			writer.WriteString(SignalSection.FileName) +
			writer.WriteValue64(SignalSection.PlayTime) +
			writer.WriteValue64(SignalSection.JumpRomSize) +
			writer.WriteValue64(SignalSection.SectionRomCount) +
			writer.WriteValue64(SignalSection.RomSize) +
			writer.WriteValue8(SignalSection.SectionType) +
			writer.WriteValue64(SignalSection.OtpRomSize) +
			writer.WriteValue64(SignalSection.StartAddress);
	}
}
