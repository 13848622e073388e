/*
 * Reads and writes the list of voice-tag sections as a 32-bit count followed by that many records.
 * Deserializing chains through this class's own list constructor with an empty list. It then jumps
 * to the info chunk's stream position, reads each record through QuanenoRiffSPIVoiceTagSection,
 * marks the chunk with EndChunk, and moves the reader back. Serialize writes the count and returns
 * it plus the summed byte counts of the records written via WriteBy.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Quaneno.Core;

namespace Quaneno.Bin.Core
{
    /// <summary>
    /// NPT spi VoiceTagセクションリストのRIFFシリアライズ、デシリアライズ処理詳細クラス。
    /// </summary>
    internal class QuanenoRiffSPIVoiceTagSections : AbstractQuanenoRiffSPISections<SpiVoiceTagSection>
    {
        private readonly System.FormatException ErrorMessageException =
            new System.FormatException("not a spi VoiceTag sections format.");

        /// <summary>
        /// NPT spi VoiceTagセクションリストのRIFFシリアライズ処理コンストラクタ。
        /// </summary>
        /// <param name="sections"></param>
        /// <param name="formatVersion"></param>
        internal QuanenoRiffSPIVoiceTagSections(List<SpiVoiceTagSection> sections, int formatVersion) : base(sections,
            formatVersion)
        {
        }

        /// <summary>
        /// NPT spi VoiceTagセクションリストのRIFFデシリアライズ処理コンストラクタ。
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="infoChunk"></param>
        /// <param name="formatVersion"></param>
        internal QuanenoRiffSPIVoiceTagSections(BinaryReader reader, RiffChunk infoChunk,
            int formatVersion) : this(new List<SpiVoiceTagSection>(), formatVersion)
        {
            try
            {
                var position = reader.BaseStream.Position;
                reader.BaseStream.Position = infoChunk.StreamPosition;

                // Records lie back to back after the count; a count of 0 or less leaves the list
                // empty.
                var count = reader.ReadInt32();
                for (var i = 0; i < count; i++)
                    Sections.Add(new QuanenoRiffSPIVoiceTagSection(reader, formatVersion).Section);

                // EndChunk is set and the position restored only on success; a failing record
                // throws before either step.
                infoChunk.EndChunk = true;
                reader.BaseStream.Position = position;
            }
            catch
            {
                throw ErrorMessageException;
            }
        }

        protected override long Serialize(RiffFileWriter writer, ICollection<SpiVoiceTagSection> sections,
            int formatVersion)
        {
            // The total is the count field's bytes plus each record's bytes from WriteBy.
            return writer.WriteValue32(sections.Count) +
                   sections.Sum(section =>
                       writer.WriteBy(new QuanenoRiffSPIVoiceTagSection(section, formatVersion)));
        }
    }
}
