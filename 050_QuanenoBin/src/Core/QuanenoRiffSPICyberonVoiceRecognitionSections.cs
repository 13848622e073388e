/*
 * Reads and writes the list of voice-recognition sections as a 32-bit count followed by that many
 * records. Deserializing saves the reader's position and jumps to the info chunk's stream
 * position. It reads each record through QuanenoRiffSPICyberonVoiceRecognitionSection, marks the
 * chunk with EndChunk, and moves the reader back, so the caller's position is unchanged. Serialize
 * writes the count, then each record through WriteBy, and returns the summed byte counts.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Quaneno.Bin.Utils;
using Quaneno.Core;

namespace Quaneno.Bin.Core
{
    /// <summary>
    /// NPT spi Cyberon音声認識セクションリストのRIFFシリアライズ、デシリアライズ処理詳細クラス。
    /// </summary>
    internal class QuanenoRiffSPICyberonVoiceRecognitionSections :
        AbstractQuanenoRiffSPISections<SpiCyberonVoiceRecognitionSection>
    {
        private readonly System.FormatException ErrorMessageException =
            new System.FormatException("not a spi cyberon voice recognition sections format.");

        /// <summary>
        /// NPT spi Cyberon音声認識セクションリストのRIFFシリアライズ処理コンストラクタ。
        /// </summary>
        /// <param name="sections"></param>
        /// <param name="formatVersion"></param>
        internal QuanenoRiffSPICyberonVoiceRecognitionSections(List<SpiCyberonVoiceRecognitionSection> sections,
            int formatVersion) : base(sections,
            formatVersion)
        {
        }

        /// <summary>
        /// NPT spi Cyberon音声認識セクションリストのRIFFデシリアライズ処理コンストラクタ。
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="infoChunk"></param>
        /// <param name="formatVersion"></param>
        internal QuanenoRiffSPICyberonVoiceRecognitionSections(BinaryReader reader, RiffChunk infoChunk,
            int formatVersion) : base(new List<SpiCyberonVoiceRecognitionSection>(), formatVersion)
        {
            try
            {
                var position = reader.BaseStream.Position;
                reader.BaseStream.Position = infoChunk.StreamPosition;

                // Records are read back to back, so each record constructor must leave the stream
                // at the start of the next; a count of 0 or less yields an empty list.
                var count = reader.ReadInt32();
                for (var i = 0; i < count; i++)
                    Sections.Add(new QuanenoRiffSPICyberonVoiceRecognitionSection(reader, formatVersion).Section);

                // EndChunk is set and the position restored only after every record has been read;
                // any failure throws before either step.
                infoChunk.EndChunk = true;
                reader.BaseStream.Position = position;
            }
            catch
            {
                throw ErrorMessageException;
            }
        }

        protected override long Serialize(RiffFileWriter writer, ICollection<SpiCyberonVoiceRecognitionSection> sections,
            int formatVersion)
        {
            // The sum adds the count field's bytes to each record's bytes as WriteBy reports them.
            return writer.WriteValue32(sections.Count) +
                   sections.Sum(section =>
                       writer.WriteBy(new QuanenoRiffSPICyberonVoiceRecognitionSection(section, formatVersion)));
        }
    }
}
