/*
 * Reads and writes the list of signal sections held in one RIFF chunk: a 32-bit count followed by
 * that many section records. Loading seeks to the chunk start, reads the records back to back,
 * marks the chunk consumed and restores the caller's position.
 */
using Quaneno.Core;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Quaneno.Bin.Core
{
	internal class QuanenoRiffSignalSections : IRiffFormatSerializable
	{
		internal List<NY1SignalSection> SignalSections { get; } = new List<NY1SignalSection>();
		internal QuanenoRiffSignalSections(List<NY1SignalSection> signalSections) => SignalSections = signalSections;
		private readonly FormatException ErrorMessageException = new FormatException("not a signal sections format.");
		internal QuanenoRiffSignalSections(BinaryReader reader, RiffChunk infoChunk, int norriTecBinFileFormatVer) {
			try {
				var position = reader.BaseStream.Position;
				reader.BaseStream.Position = infoChunk.StreamPosition;
				var count = reader.ReadInt32();
				// A count of zero or below reads no records and leaves the list empty.
				for (int i = 0; i < count; i++) {
					SignalSections.Add(new QuanenoRiffSignalSection(reader, norriTecBinFileFormatVer).SignalSection);
				}
				infoChunk.EndChunk = true;
				reader.BaseStream.Position = position;
			} catch {
				throw ErrorMessageException;
			}
		}
		public long Serialize(RiffFileWriter writer) => 0L +
			writer.WriteValue32(SignalSections.Count) +
			SignalSections.Sum(section => writer.WriteBy(new QuanenoRiffSignalSection(section)));
	}
}
