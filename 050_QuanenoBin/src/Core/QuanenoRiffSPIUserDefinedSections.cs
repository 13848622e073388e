/*
 * Reads and writes the list of user-defined sections stored in one chunk: a 32-bit count followed
 * by that many sections. Each section is handled by QuanenoRiffSPIUserDefinedSection with the same
 * format version. Reading jumps to the chunk's start, marks the chunk as ended and then returns
 * the stream to where it was, so on success the caller's position is unchanged.
 */
namespace Quaneno.Bin.Core
{
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;

    using Quaneno.Core;

    /// <summary>
    /// Quaneno Riff SPI User Defined Sections 格式
    /// </summary>
    internal class QuanenoRiffSPIUserDefinedSections : AbstractQuanenoRiffSPISections<SpiUserDefinedSection>
    {
        /// <summary>錯誤訊息：不是 spi user defined sections format</summary>
        private readonly System.FormatException ErrorMessageException = new System.FormatException("not a spi user defined sections format.");

        /// <summary>Info Sections 設定</summary>
        /// <param name="sections">Sections</param>
        /// <param name="formatVersion">格式檔版本</param>
        internal QuanenoRiffSPIUserDefinedSections(List<SpiUserDefinedSection> sections, int formatVersion)
            : base(sections, formatVersion)
        {
        }

        /// <summary>Assembly Info Sections 設定</summary>
        /// <param name="reader">需要分析轉換的 Stream</param>
        /// <param name="infoChunk">Info Chunk 設定</param>
        /// <param name="formatVersion">檔案驗驗版本</param>
        internal QuanenoRiffSPIUserDefinedSections(BinaryReader reader, RiffChunk infoChunk, int formatVersion)
            : base(new List<SpiUserDefinedSection>(), formatVersion)
        {
            try
            {
                long nowPosition = reader.BaseStream.Position;
                // Reads from the chunk's own position, wherever the stream currently is.
                reader.BaseStream.Position = infoChunk.StreamPosition;
                // A count of zero or less leaves the list empty.
                int sectionCount = reader.ReadInt32();
                for (int i = 0; i < sectionCount; i++)
                {
                    this.Sections.Add(new QuanenoRiffSPIUserDefinedSection(reader, formatVersion).Section);
                }

                // Reached only after every section is read; a failure leaves the chunk unmarked
                // and the stream position not restored.
                infoChunk.EndChunk = true;
                reader.BaseStream.Position = nowPosition;
            }
            catch
            {
                throw this.ErrorMessageException;
            }
        }

        /// <summary>Sections 轉換</summary>
        /// <param name="writer">檔案寫入</param>
        /// <param name="sections">Sections</param>
        /// <param name="formatVersion">檔案驗驗版本</param>
        /// <returns>寫入資料的位置</returns>
        protected override long Serialize(RiffFileWriter writer, ICollection<SpiUserDefinedSection> sections, int formatVersion)
        {
            // Writes the count first, then adds the bytes written for each section, in list order.
            return writer.WriteValue32(sections.Count)
                + sections.Sum(section => writer.WriteBy(new QuanenoRiffSPIUserDefinedSection(section, formatVersion)));
        }
    }
}
