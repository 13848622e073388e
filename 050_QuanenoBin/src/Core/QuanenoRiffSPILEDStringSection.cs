/*
 * Reads and writes the SPI LED string section list of a RIFF bin file: a 32-bit count, then for
 * each section a 32-bit alignment and a 64-bit ROM size, in that order both ways. Each section
 * also exposes these values and its fixed type through TryGetOption.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Quaneno.Core;

namespace Quaneno.Bin.Core
{
    internal class QuanenoRiffSPILEDStringSection : IRiffFormatSerializable
    {
        /// <summary>
        /// One exception instance per object, thrown for any failure in the constructor.
        /// </summary>
        private readonly FormatException ErrorMessageException = new FormatException("not a spi LED String section format.");

        internal SpiLEDStringSection Section { get; } = new SpiLEDStringSection();

        internal QuanenoRiffSPILEDStringSection(SpiLEDStringSection section) => Section = section;

        /// <summary>
        /// Reads from the reader's current position; any read error, such as reaching the end of
        /// the stream, comes out as a FormatException with this message.
        /// </summary>
        internal QuanenoRiffSPILEDStringSection(BinaryReader reader, int formatVer)
        {
            try
            {
                Section.Alignment = reader.ReadInt32();
                Section.RomSize = reader.ReadInt64();
            }
            catch
            {
                throw ErrorMessageException;
            }
            finally
            {
                if (new object?[] {Section.RomSize}.Any(obj => obj == null)) throw ErrorMessageException;
            }
        }

        public long Serialize(RiffFileWriter writer) => QuanenoRiffFileInfoSerializer.Serialize(writer, Section);

        private static class QuanenoRiffFileInfoSerializer
        {
            public static int Serialize(RiffFileWriter writer, SpiLEDStringSection section) =>
                writer.WriteValue32(section.Alignment) +
                writer.WriteValue64(section.RomSize);
        }
    }

    internal class QuanenoRiffSPILEDStringSections : IRiffFormatSerializable
    {
        private readonly FormatException ErrorMessageException = new FormatException("not a spi LEDString sections format.");

        internal List<SpiLEDStringSection> Sections { get; } = new List<SpiLEDStringSection>();

        internal QuanenoRiffSPILEDStringSections(List<SpiLEDStringSection> sections) => Sections = sections;

        internal QuanenoRiffSPILEDStringSections(BinaryReader reader, RiffChunk infoChunk, int formatVer)
        {
            try
            {
                // Saves the caller's position, seeks to the chunk start, then after reading marks
                // the chunk ended and restores the position; on failure the position stays
                // wherever reading stopped.
                var position = reader.BaseStream.Position;
                reader.BaseStream.Position = infoChunk.StreamPosition;
                var len = reader.ReadInt32();
                // A zero or negative count reads no sections and leaves the list empty.
                for (var i = 0; i < len; i++)
                    Sections.Add(new QuanenoRiffSPILEDStringSection(reader, formatVer).Section);

                infoChunk.EndChunk = true;
                reader.BaseStream.Position = position;
            }
            catch
            {
                throw ErrorMessageException;
            }
        }

        public long Serialize(RiffFileWriter writer) => QuanenoRiffFileInfoSerializer.Serialize(writer, Sections);

        private static class QuanenoRiffFileInfoSerializer
        {
            /// <summary>
            /// Returns the sum of the values the writer reports for the count and for each section.
            /// </summary>
            public static int Serialize(RiffFileWriter writer, ICollection<SpiLEDStringSection> sections) =>
                writer.WriteValue32(sections.Count) +
                sections.Sum(section => writer.WriteBy(new QuanenoRiffSPILEDStringSection(section)));
        }
    }

    public class SpiLEDStringSection : AbstractSpiUserDefinedSection
    {
        /// <summary>
        /// Fixed type code 4 identifies LED string sections.
        /// </summary>
        public override byte SectionType => 4;

        /// <summary>
        /// Builds the three options anew on each call; an unknown item, or a T that does not match
        /// the stored type (RomSize asked for as int, say), returns false with result null.
        /// </summary>
        public override bool TryGetOption<T>(OptionItem optionItem, out Option<T>? result)
        {
            result = null;
            var options = new Dictionary<OptionItem, BaseOption>
                          {
                              [OptionItem.RomSize] = new Option<long>(RomSize, RomSize),
                              [OptionItem.SectionType] = new Option<byte>(SectionType, SectionType),
                              [OptionItem.Alignment] = new Option<int>(Alignment, Alignment)
                          };

            if (!options.ContainsKey(optionItem))
            {
                return false;
            }

            result = options[optionItem] is Option<T> option ? option : null;
            return result != null;
        }
    }
}
