/*
 * Reads and writes NY3 voice sections. QuanenoRiffNY3VoiceSections handles the table, a 32-bit
 * count followed by that many entries, and hands each entry to QuanenoRiffNY3VoiceSection. That
 * class maps the fixed field sequence of one NY3VoiceSection. The format version passed to the
 * table constructor reaches every entry and decides whether the trailing TestJumpRomSize and
 * OtpRomSize fields are present in the stream.
 */
using Quaneno.Bin.Utils;
using Quaneno.Core;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Quaneno.Bin.Core
{
    internal class QuanenoRiffNY3VoiceSection : IRiffFormatSerializable
    {
        private readonly FormatException ErrorMessageException = new FormatException("not a ny3 voice section format.");

        internal NY3VoiceSection VoiceSection { get; } = new NY3VoiceSection();

        internal QuanenoRiffNY3VoiceSection(NY3VoiceSection voiceSection)
        {
            VoiceSection = voiceSection;
        }

        /// <summary>
        /// Field order is FileName (string), SampleRate and PlaySpeed (int32), Factor (string),
        /// then SourceLength, JumpRomSize, SectionRomCount and RomSize (int64), BaseMute (byte),
        /// and MuteLength (int64). Besides the two strings, that is 4 + 4 + 8 × 4 + 1 + 8 = 49
        /// bytes, which is the whole entry for format version 0.
        /// </summary>
        internal QuanenoRiffNY3VoiceSection(BinaryReader reader, int qSpeechBinFileFormatVer)
        {
            try
            {
                VoiceSection.FileName = BinFiles.ReadString(reader);
                VoiceSection.SampleRate = reader.ReadInt32();
                VoiceSection.PlaySpeed = reader.ReadInt32();
                VoiceSection.Factor = BinFiles.ReadString(reader);
                VoiceSection.SourceLength = reader.ReadInt64();
                
                VoiceSection.JumpRomSize = reader.ReadInt64();
                VoiceSection.SectionRomCount = reader.ReadInt64();
                VoiceSection.RomSize = reader.ReadInt64();
                VoiceSection.BaseMute = reader.ReadByte();
                VoiceSection.MuteLength = reader.ReadInt64();

                // Versions above zero append TestJumpRomSize and OtpRomSize, 16 more bytes as two
                // int64 values. For version 0 or below, these two keep the values the new
                // NY3VoiceSection starts with.
                if (qSpeechBinFileFormatVer > 0)
                {
                    VoiceSection.TestJumpRomSize = reader.ReadInt64();
                    VoiceSection.OtpRomSize = reader.ReadInt64();
                }                
            }
            catch
            {
                throw ErrorMessageException;
            }
            finally
            {
                if (new object[] { VoiceSection.FileName, VoiceSection.SampleRate, VoiceSection.PlaySpeed, VoiceSection.Factor,
                        VoiceSection.SourceLength, VoiceSection.JumpRomSize, VoiceSection.SectionRomCount, VoiceSection.RomSize,
                        VoiceSection.BaseMute, VoiceSection.MuteLength }
                                .Any(obj => obj == null))
                {
                    throw ErrorMessageException;
                }
            }
        }

        /// <summary>
        /// Writes the fields in read order and always appends TestJumpRomSize and OtpRomSize,
        /// giving the layout that is read when the format version is above zero.
        /// </summary>
        public long Serialize(RiffFileWriter writer)
        {
            var size = (long)writer.WriteString(VoiceSection.FileName);
            size += writer.WriteValue32(VoiceSection.SampleRate);
            size += writer.WriteValue32(VoiceSection.PlaySpeed);
            size += writer.WriteString(VoiceSection.Factor);
            size += writer.WriteValue64(VoiceSection.SourceLength);
            size += writer.WriteValue64(VoiceSection.JumpRomSize);
            size += writer.WriteValue64(VoiceSection.SectionRomCount);
            size += writer.WriteValue64(VoiceSection.RomSize);
            size += writer.WriteValue8(VoiceSection.BaseMute);
            size += writer.WriteValue64(VoiceSection.MuteLength);

            size += writer.WriteValue64(VoiceSection.TestJumpRomSize);
            size += writer.WriteValue64(VoiceSection.OtpRomSize);
            return size;
        }
    }

    internal class QuanenoRiffNY3VoiceSections : IRiffFormatSerializable
    {
        private readonly FormatException ErrorMessageException = new FormatException("not a ny3 voice sections format.");

        internal List<NY3VoiceSection> VoiceSections { get; } = new List<NY3VoiceSection>();

        internal QuanenoRiffNY3VoiceSections(List<NY3VoiceSection> voiceSections)
        {
            VoiceSections = voiceSections;
        }

        /// <summary>
        /// Seeks to the chunk's data, reads the count and entries, marks the chunk consumed and
        /// restores the caller's position. A failed read throws before the position is restored.
        /// Every entry is parsed with the same format version.
        /// </summary>
        internal QuanenoRiffNY3VoiceSections(BinaryReader reader, RiffChunk infoChunk, int qSpeechBinFileFormatVer)
        {
            try
            {
                var oldPosition = reader.BaseStream.Position;

                reader.BaseStream.Position = infoChunk.StreamPosition;

                var count = reader.ReadInt32();

                for (int i = 0; i < count; i++)
                {
                    VoiceSections.Add(new QuanenoRiffNY3VoiceSection(reader, qSpeechBinFileFormatVer).VoiceSection);
                }

                infoChunk.EndChunk = true;

                reader.BaseStream.Position = oldPosition;
            }
            catch
            {
                throw ErrorMessageException;
            }
        }

        /// <summary>
        /// Writes the count first, then each section through its own serializer. The returned total
        /// adds the count's size to every entry's size.
        /// </summary>
        public long Serialize(RiffFileWriter writer)
        {
            var size = (long)writer.WriteValue32(VoiceSections.Count) + VoiceSections
                .Sum(section => writer.WriteBy(new QuanenoRiffNY3VoiceSection(section)));

            return size;
        }
    }
}
