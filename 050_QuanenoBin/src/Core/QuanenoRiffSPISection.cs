/*
 * Converts SPI section lists to and from their binary RIFF chunk form. Each single-section wrapper
 * holds one section model and the file format version, and does one of two jobs: its reading
 * constructor parses a record from a BinaryReader, or Serialize writes it out. Each list wrapper
 * reads a 32-bit count from its chunk and then that many single-section records in a row, and it
 * writes the count followed by each record. The public Serialize in both base classes passes the
 * stored model and version to the protected overload that subclasses implement. Parse failures are
 * reported as FormatException.
 */
using Quaneno.Bin.Utils;
using Quaneno.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace Quaneno.Bin.Core
{
    /// <summary>
    /// Base for wrappers of one section. The model and version are fixed at construction, and the
    /// public Serialize passes them to the subclass's protected overload, so a caller only supplies
    /// the writer.
    /// </summary>
    internal abstract class AbstractQuanenoRiffSPISection<T> :
        IRiffFormatSerializable where T : AbstractSpiUserDefinedSection
    {
        internal AbstractQuanenoRiffSPISection(T section, int formatVersion)
        {
            this.Section = section;
            this.FormatVersion = formatVersion;
        }

        internal T Section { get; private set; }
        protected int FormatVersion { get; }

        public long Serialize(RiffFileWriter writer) => this.Serialize(
            writer, this.Section, this.FormatVersion
        );

        /// <summary>
        /// Implementations return the sum of the results of the writer calls they make, and list
        /// wrappers add these up across items.
        /// </summary>
        protected abstract long Serialize(RiffFileWriter writer, T section, int formatVersion);
    }

    /// <summary>
    /// Base for list wrappers. Sections is the same List reference passed to the constructor, so
    /// the reading constructors fill it in place through Add.
    /// </summary>
    internal abstract class AbstractQuanenoRiffSPISections<T> :
        IRiffFormatSerializable where T : AbstractSpiUserDefinedSection
    {
        protected AbstractQuanenoRiffSPISections(List<T> sections, int formatVersion)
        {
            this.Sections = sections;
            this.FormatVersion = formatVersion;
        }

        internal List<T> Sections { get; }
        protected int FormatVersion { get; }

        public long Serialize(RiffFileWriter writer) => this.Serialize(
            writer, this.Sections, this.FormatVersion
        );

        protected abstract long Serialize(RiffFileWriter writer, ICollection<T> sections, int formatVersion);
    }

    internal class QuanenoRiffSPILEDStripSection :
        AbstractQuanenoRiffSPISection<SpiLEDStripSection>
    {
        #region field

        /// <summary>
        /// Created once per wrapper, and every failure path throws this same object, so the type
        /// and message of the underlying exception are not kept.
        /// </summary>
        private readonly FormatException ErrorMessageException =
            new FormatException("not a spi LED String section format.");

        #endregion

        #region constructor

        internal QuanenoRiffSPILEDStripSection(SpiLEDStripSection section, int formatVersion)
        : base(section, formatVersion)
        {
        }

        /// <summary>
        /// Parses one LED strip record at the current reader position and leaves the reader just
        /// past it. Alignment (32-bit) and RomSize (64-bit) are always read. Only when
        /// formatVersion is above 8 do a 32-bit record size, FileName, a format byte and a
        /// color-order byte follow, then any extra bytes up to the record size. With version 8 or
        /// less exactly 12 bytes are consumed and ExtraData is not set.
        /// </summary>
        internal QuanenoRiffSPILEDStripSection(BinaryReader reader, int formatVersion)
        : base(new SpiLEDStripSection(), formatVersion)
        {
            try
            {
                // This is the offset of the Alignment field. The record size read below is
                // compared against the bytes consumed from here, which include Alignment, RomSize
                // and the size field itself.
                var position = reader.BaseStream.Position;
                this.Section.Alignment = reader.ReadInt32();
                this.Section.RomSize = reader.ReadInt64();
                var extraDataSize = 8 < formatVersion ? reader.ReadInt32() : 0;
                if (8 < formatVersion)
                {
                    this.Section.FileName = BinFiles.ReadString(reader);
                    // Unknown format or color-order bytes do not fail the parse, because the
                    // converters map them to their defaults.
                    this.Section.Format = ActionEncodingLEDStripFormatConverter.Convert(
                        reader.ReadByte()
                    );
                    this.Section.FileColorOrder = ActionEncodingColorOrderConverter.Convert(
                        reader.ReadByte()
                    );
                }
                if (8 < formatVersion)
                {
                    // Example: if FileName takes 6 bytes, readSize is 4+8+4+6+1+1 = 24. A stored
                    // size of 30 then reads 6 extra bytes, while a stored size of 24 or less reads
                    // none.
                    var readSize = reader.BaseStream.Position - position;
                    if (extraDataSize > readSize)
                    {
                        this.Section.ExtraData = reader.ReadBytes(
                            (int)(extraDataSize - readSize)
                        );
                    }
                }
            }
            catch
            {
                throw this.ErrorMessageException;
            }
            finally
            {
                if ((new object[] { this.Section.RomSize })
                .Any(obj => null == obj))
                {
                    throw this.ErrorMessageException;
                }
            }
        }

        /// <summary>
        /// Writes the same layout the reading constructor expects. For versions above 8, a zero
        /// placeholder goes where the record size belongs and the remaining fields and ExtraData
        /// follow. The stream then seeks back to overwrite the placeholder with ret and returns to
        /// the end, so later writes continue after this record.
        /// </summary>
        protected override long Serialize(RiffFileWriter writer, SpiLEDStripSection section, int formatVersion)
        {
            var ret = writer.WriteValue32(section.Alignment);
            ret += writer.WriteValue64(section.RomSize);

            // Stays 0 for version 8 or less, where no size field is written and no seek-back
            // happens.
            var position = 0;
            if (8 < formatVersion)
            {
                position = (int)writer.BaseStream.Position;
                ret += writer.WriteValue32(0);
                ret += writer.WriteString(section.FileName);
                ret += writer.WriteValue8(ActionEncodingLEDStripFormatConverter.Convert(
                    section.Format));
                ret += writer.WriteValue8(ActionEncodingColorOrderConverter.Convert(
                    section.FileColorOrder));
            }
            if (8 < formatVersion)
            {
                // For versions above 8, ExtraData must be non-null here, since its Length is read.
                ret += writer.Write(section.ExtraData, 0, section.ExtraData.Length);
                var endPosition = writer.BaseStream.Position;
                writer.BaseStream.Position = position;
                // At this point ret also counts the Alignment and RomSize writes, which matches
                // the reader, because the reader measures from before Alignment.
                writer.WriteValue32(ret);
                writer.BaseStream.Position = endPosition;
            }

            return ret;
        }

        #endregion
        #region nested class
        /// <summary>
        /// Maps LED strip format values to their one-byte codes 0 to 3 and back.
        /// </summary>
        internal static class ActionEncodingLEDStripFormatConverter
        {
            private static readonly Dictionary<ActionEncodingLEDStripFormat, byte> COLLECTION
                = new Dictionary<ActionEncodingLEDStripFormat, byte>
                {
                        {ActionEncodingLEDStripFormat.G8bppGrayScale      , 0},
                        {ActionEncodingLEDStripFormat.G24bppBitmapColor   , 1},
                        {ActionEncodingLEDStripFormat.DibColor            , 2},
                        {ActionEncodingLEDStripFormat.Native              , 3},
                };
            private static ActionEncodingLEDStripFormat DEFAULT_VALUE => ActionEncodingLEDStripFormat.G8bppGrayScale;
            internal static byte Convert(ActionEncodingLEDStripFormat value)
            {
                // An enum value missing from the table is written as the default's code, 0,
                // instead of throwing KeyNotFoundException.
                return COLLECTION[COLLECTION.ContainsKey(value) ? value : DEFAULT_VALUE];
            }

            /// <summary>
            /// Reverse lookup by linear scan. ContainsValue guards the loop, so a byte with no
            /// entry, such as 9, skips it and yields G8bppGrayScale.
            /// </summary>
            internal static ActionEncodingLEDStripFormat Convert(byte value)
            {
                if (COLLECTION.ContainsValue(value))
                {
                    foreach (var entry in COLLECTION)
                    {
                        if (entry.Value == value)
                        {
                            return entry.Key;
                        }
                    }
                }
                return DEFAULT_VALUE;
            }
        }

        /// <summary>
        /// Same scheme for color orders, with codes 0 to 5 and Default (code 0) as the fallback in
        /// both directions.
        /// </summary>
        internal static class ActionEncodingColorOrderConverter
        {
            private static readonly Dictionary<ActionEncodingColorOrder, byte> COLLECTION
                = new Dictionary<ActionEncodingColorOrder, byte>
                {
                        {ActionEncodingColorOrder.Default, 0},
                        {ActionEncodingColorOrder.R_G_B  , 1},
                        {ActionEncodingColorOrder.R_B_G  , 2},
                        {ActionEncodingColorOrder.G_R_B  , 3},
                        {ActionEncodingColorOrder.G_B_R  , 4},
                        {ActionEncodingColorOrder.B_R_G  , 5},
                };
            private static ActionEncodingColorOrder DEFAULT_VALUE => ActionEncodingColorOrder.Default;
            internal static byte Convert(ActionEncodingColorOrder value)
            {
                return COLLECTION[COLLECTION.ContainsKey(value) ? value : DEFAULT_VALUE];
            }

            /// <summary>
            /// For example, byte 3 returns G_R_B and byte 6 returns Default.
            /// </summary>
            internal static ActionEncodingColorOrder Convert(byte value)
            {
                if (COLLECTION.ContainsValue(value))
                {
                    foreach (var entry in COLLECTION)
                    {
                        if (entry.Value == value)
                        {
                            return entry.Key;
                        }
                    }
                }
                return DEFAULT_VALUE;
            }
        }
        #endregion
    }

    internal class QuanenoRiffSPILEDStripSections :
        AbstractQuanenoRiffSPISections<SpiLEDStripSection>
    {
        #region field

        private readonly FormatException ErrorMessageException =
            new FormatException("not a spi LEDStrip sections format.");

        #endregion

        #region constructor

        internal QuanenoRiffSPILEDStripSections(List<SpiLEDStripSection> sections, int formatVersion)
        : base(sections, formatVersion)
        {
        }

        /// <summary>
        /// Reads the whole list from infoChunk. It saves the reader position, seeks to the chunk's
        /// StreamPosition and reads a 32-bit count, then reads that many records in a row with
        /// formatVersion. It marks the chunk as consumed and puts the reader back, so the caller's
        /// position is unchanged. A count of zero or less leaves the list empty.
        /// </summary>
        internal QuanenoRiffSPILEDStripSections(BinaryReader reader, RiffChunk infoChunk, int formatVersion)
        : base(new List<SpiLEDStripSection>(), formatVersion)
        {
            try
            {
                var basePosition = reader.BaseStream.Position;
                reader.BaseStream.Position = infoChunk.StreamPosition;

                var length = reader.ReadInt32();
                for (var i = 0; i < length; i++)
                {
                    this.Sections.Add(new QuanenoRiffSPILEDStripSection(reader, formatVersion).Section);
                }

                // Set only after every record has parsed. On failure the chunk stays unmarked and
                // the reader position is not restored.
                infoChunk.EndChunk = true;

                reader.BaseStream.Position = basePosition;
            }
            catch
            {
                // Any failure, including one raised by a single record, becomes this list-level
                // FormatException.
                throw this.ErrorMessageException;
            }
        }

        /// <summary>
        /// Output is the 32-bit count followed by each record, written through a fresh
        /// single-section wrapper with the same version. The return value adds the count field's
        /// result to every record's result.
        /// </summary>
        protected override long Serialize(RiffFileWriter writer, ICollection<SpiLEDStripSection> sections, int formatVersion)
        {
            return writer.WriteValue32(sections.Count) + sections.Sum(
                section => writer.WriteBy(
                    new QuanenoRiffSPILEDStripSection(section, formatVersion)
            ));
        }

        #endregion
    }

    internal class QuanenoRiffSPIReservedSection :
        AbstractQuanenoRiffSPISection<SpiReservedSection>
    {
        #region field

        private readonly FormatException ErrorMessageException =
            new FormatException("not a spi reserved section format.");

        #endregion

        #region constructor

        internal QuanenoRiffSPIReservedSection(SpiReservedSection section, int formatVersion)
        : base(section, formatVersion)
        {
        }

        /// <summary>
        /// Reserved records have no version switch. A 32-bit record size comes first, then the type
        /// byte, two strings, Alignment, Padding and RomSize, then extra bytes up to the record
        /// size. formatVersion is only stored.
        /// </summary>
        internal QuanenoRiffSPIReservedSection(BinaryReader reader, int formatVersion)
        : base(new SpiReservedSection(), formatVersion)
        {
            try
            {
                // Measured from before the size field, so the stored size covers the whole record,
                // including its own four bytes.
                var position = reader.BaseStream.Position;
                var extraDataSize = reader.ReadInt32();
                this.Section.SetSectionType = reader.ReadByte();
                this.Section.SectionName = BinFiles.ReadString(reader);
                this.Section.FileName = BinFiles.ReadString(reader);
                this.Section.Alignment = reader.ReadInt32();
                this.Section.Padding = reader.ReadInt32();
                this.Section.RomSize = reader.ReadInt64();

                // Example: if both strings take 5 bytes each, readSize is 4+1+5+5+4+4+8 = 31, and
                // a stored size of 40 reads 9 extra bytes.
                var readSize = reader.BaseStream.Position - position;
                if (extraDataSize > readSize)
                {
                    this.Section.ExtraData = reader.ReadBytes(
                        (int)(extraDataSize - readSize)
                    );
                }
            }
            catch
            {
                throw this.ErrorMessageException;
            }
            finally
            {
                if ((new object[] { this.Section.RomSize })
                .Any(obj => null == obj))
                {
                    throw this.ErrorMessageException;
                }
            }
        }

        /// <summary>
        /// Writes fields in the reader's order, starting with a zero size placeholder. Once
        /// ExtraData, which must be non-null, has been written, the placeholder is patched with the
        /// final ret and the stream returns to the record's end.
        /// </summary>
        protected override long Serialize(RiffFileWriter writer, SpiReservedSection section, int formatVersion)
        {
            var position = (int)writer.BaseStream.Position;
            var ret = writer.WriteValue32(0);
            ret += writer.WriteValue8(section.SectionType);
            ret += BinFiles.WriteString(writer, section.SectionName);
            ret += BinFiles.WriteString(writer, section.FileName);
            ret += writer.WriteValue32(section.Alignment);
            ret += writer.WriteValue32(section.Padding);
            ret += writer.WriteValue64(section.RomSize);
            ret += writer.Write(section.ExtraData, 0, section.ExtraData.Length);
            var endPosition = writer.BaseStream.Position;
            writer.BaseStream.Position = position;
            writer.WriteValue32(ret);
            writer.BaseStream.Position = endPosition;

            return ret;
        }

        #endregion
    }

    internal class QuanenoRiffSPIReservedSections :
        AbstractQuanenoRiffSPISections<SpiReservedSection>
    {
        #region field

        private readonly FormatException ErrorMessageException =
            new FormatException("not a spi reserved sections format.");

        #endregion

        #region constructor

        internal QuanenoRiffSPIReservedSections(List<SpiReservedSection> sections, int formatVersion)
        : base(sections, formatVersion)
        {
        }

        /// <summary>
        /// Uses the same read sequence as the LED strip list: seek to the chunk, read a 32-bit
        /// count, read that many records, mark the chunk and restore the position. It chains to the
        /// list constructor, which stores the new empty list and the version.
        /// </summary>
        internal QuanenoRiffSPIReservedSections(BinaryReader reader, RiffChunk infoChunk, int formatVersion)
        : this(new List<SpiReservedSection>(), formatVersion)
        {
            try
            {
                var basePosition = reader.BaseStream.Position;
                reader.BaseStream.Position = infoChunk.StreamPosition;

                var length = reader.ReadInt32();
                for (var i = 0; i < length; i++)
                {
                    this.Sections.Add(new QuanenoRiffSPIReservedSection(reader, formatVersion).Section);
                }

                infoChunk.EndChunk = true;

                reader.BaseStream.Position = basePosition;
            }
            catch
            {
                throw this.ErrorMessageException;
            }
        }

        /// <summary>
        /// Writes the count and then each reserved record through its own wrapper, summing the
        /// results.
        /// </summary>
        protected override long Serialize(RiffFileWriter writer, ICollection<SpiReservedSection> sections, int formatVersion)
        {
            return writer.WriteValue32(sections.Count) + sections.Sum(
                section => writer.WriteBy(
                    new QuanenoRiffSPIReservedSection(section, formatVersion)
            ));
        }

        #endregion
    }

    /// <summary>
    /// Generic list wrapper for voice sections. The subclass chooses the per-item wrapper type K
    /// through the two GenerateSections factories: one reads a record, the other wraps an existing
    /// model.
    /// </summary>
    internal abstract class AbstractQuanenoRiffSPIVoiceSections<T, K> :
        AbstractQuanenoRiffSPISections<T>
        where T : SpiVoiceSection
        where K : AbstractQuanenoRiffSPIVoiceSection<T>
    {
        #region field

        private readonly FormatException ErrorMessageException =
            new FormatException("not a spi voice sections format.");

        #endregion

        #region constructor

        protected AbstractQuanenoRiffSPIVoiceSections(List<T> sections, int formatVersion)
        : base(sections, formatVersion)
        {
        }

        /// <summary>
        /// Reads with the same seek, count, loop and restore steps as the other list readers, but
        /// the subclass's reading factory produces each record. That factory runs inside this base
        /// constructor, before any subclass constructor body, so it must not rely on anything the
        /// subclass constructor sets.
        /// </summary>
        protected AbstractQuanenoRiffSPIVoiceSections(BinaryReader reader, RiffChunk infoChunk, int formatVersion)
        : base(new List<T>(), formatVersion)
        {
            try
            {
                var basePosition = reader.BaseStream.Position;
                reader.BaseStream.Position = infoChunk.StreamPosition;

                var length = reader.ReadInt32();
                for (var i = 0; i < length; i++)
                {
                    this.Sections.Add(this.GenerateSections(reader, formatVersion).Section);
                }

                infoChunk.EndChunk = true;

                reader.BaseStream.Position = basePosition;
            }
            catch
            {
                throw this.ErrorMessageException;
            }
        }

        /// <summary>
        /// The count comes from this.Sections, the stored list, while the records come from the
        /// sections argument. The public Serialize passes the same list for both.
        /// </summary>
        protected override long Serialize(RiffFileWriter writer, ICollection<T> sections, int formatVersion)
        {
            return writer.WriteValue32(this.Sections.Count) + sections.Sum(
                section => writer.WriteBy(this.GenerateSections(section, formatVersion)));
        }
        #endregion
        #region abstract
        /// <summary>
        /// Reads one voice record at the reader's position. The base constructor keeps only its
        /// Section.
        /// </summary>
        protected abstract K GenerateSections(BinaryReader reader, int formatVersion);
        protected abstract K GenerateSections(T section, int formatVersion);
        #endregion
    }
}
