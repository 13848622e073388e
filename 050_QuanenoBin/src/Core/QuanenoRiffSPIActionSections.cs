/*
 * Reads and writes the list of action sections as a 32-bit count followed by that many records.
 * Deserializing saves the reader's position and jumps to the info chunk's stream position. It then
 * reads count records in sequence through QuanenoRiffSPIActionSection, marks the chunk with
 * EndChunk, and moves the reader back, so the caller's position is unchanged. Serialize writes the
 * count, then sums each record's byte count as reported by WriteBy.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Quaneno.Bin.Utils;
using Quaneno.Core;

namespace Quaneno.Bin.Core
{
    /// <summary>
    /// NPT spi アクションセクションリストのRIFFシリアライズ、デシリアライズ処理詳細クラス。
    /// </summary>
    internal class QuanenoRiffSPIActionSections : AbstractQuanenoRiffSPISections<SpiActionSection>
    {
        private readonly System.FormatException ErrorMessageException =
            new System.FormatException("not a spi action sections format.");

        /// <summary>
        /// NPT spi アクションセクションリストのRIFFシリアライズ処理コンストラクタ。
        /// </summary>
        /// <param name="sections"></param>
        /// <param name="formatVersion"></param>
        internal QuanenoRiffSPIActionSections(List<SpiActionSection> sections, int formatVersion) : base(sections,
            formatVersion)
        {
        }

        /// <summary>
        /// NPT spi アクションセクションリストのRIFFデシリアライズ処理コンストラクタ。
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="infoChunk"></param>
        /// <param name="formatVersion"></param>
        internal QuanenoRiffSPIActionSections(BinaryReader reader, RiffChunk infoChunk,
            int formatVersion) : base(new List<SpiActionSection>(), formatVersion)
        {
            try
            {
                var position = reader.BaseStream.Position;
                reader.BaseStream.Position = infoChunk.StreamPosition;

                // A count of 0, or a negative count, skips the loop and leaves the list empty.
                var count = reader.ReadInt32();
                for (var i = 0; i < count; i++)
                    Sections.Add(new QuanenoRiffSPIActionSection(reader, formatVersion).Section);

                // EndChunk is set and the position restored only on success. A failing record
                // throws before either step, leaving the reader wherever the failure happened.
                infoChunk.EndChunk = true;
                reader.BaseStream.Position = position;
            }
            catch
            {
                throw ErrorMessageException;
            }
        }

        protected override long Serialize(RiffFileWriter writer, ICollection<SpiActionSection> sections,
            int formatVersion)
        {
            // The total is the count field's bytes plus each record's bytes as WriteBy reports
            // them.
            return writer.WriteValue32(sections.Count) +
                   sections.Sum(section =>
                       writer.WriteBy(new QuanenoRiffSPIActionSection(section, formatVersion)));
        }
    }
}
