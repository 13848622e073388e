/*
 * Reads and writes one NY2 voice section record: file name, sample rate, play speed, factor
 * string, several 64-bit size and count fields, a base mute byte, mute length and section id. The
 * reading constructor fills the Section created by the property initializer. The other constructor
 * replaces that Section with the caller's instance, which Serialize then writes out.
 */
using System.IO;
using System.Linq;
using Quaneno.Core;

namespace Quaneno.Bin.Core
{
    internal class QuanenoRiffNY2VoiceSection : IRiffFormatSerializable
    {
        internal NY2VoiceSection Section { get; } = new NY2VoiceSection();
        
        private readonly System.FormatException ErrorMessageException = 
            new System.FormatException($"not a ny2 voice section format.");
        
        internal QuanenoRiffNY2VoiceSection(
            NY2VoiceSection section)
        {
            Section = section;
        }
        
        /// <summary>
        /// qToneBinFileFormatVer decides whether the trailing OtpRomSize field is present. With
        /// version 0 it is not read and keeps whatever value a new NY2VoiceSection gives it. Any
        /// read error surfaces as the one FormatException held in the field.
        /// </summary>
        internal QuanenoRiffNY2VoiceSection(
            BinaryReader reader, int qToneBinFileFormatVer)
        {
            try
            {
                Section.FileName = Utils.BinFiles.ReadString(reader);
                Section.SampleRate = reader.ReadInt32();
                Section.PlaySpeed = reader.ReadInt32();
                Section.Factor = Utils.BinFiles.ReadString(reader);
                Section.SourceLength = reader.ReadInt64();
                Section.JumpRomSize = reader.ReadInt64();
                Section.TestJumpRomSize = reader.ReadInt64();
                Section.SectionRomCount = reader.ReadInt64();
                Section.RomSize = reader.ReadInt64();
                Section.BaseMute = reader.ReadByte();
                Section.MuteLength = reader.ReadInt64();
                Section.SectionId = reader.ReadInt32();

                // Version 1 and later add a 64-bit OTP ROM size after the section id.
                if (qToneBinFileFormatVer >= 1)
                    Section.OtpRomSize = reader.ReadInt64();
            }
            catch
            {
                throw ErrorMessageException;
            }
            finally
            {
                if (new object[] { Section.FileName, Section.SampleRate, Section.PlaySpeed, 
                    Section.Factor, Section.SourceLength, Section.JumpRomSize, Section.TestJumpRomSize, 
                    Section.SectionRomCount, Section.RomSize, Section.BaseMute, Section.MuteLength, 
                    Section.SectionId}.Any(obj => obj == null))
                    throw ErrorMessageException;
            }
        }

        /// <summary>
        /// Adds up what each writer call returns, in the same order the reader uses. OtpRomSize is
        /// written on every call, whatever version the data was read from.
        /// </summary>
        public long Serialize(RiffFileWriter writer) =>
            writer.WriteString(Section.FileName) +
            writer.WriteValue32(Section.SampleRate) +
            writer.WriteValue32(Section.PlaySpeed) +
            writer.WriteString(Section.Factor) +
            writer.WriteValue64(Section.SourceLength) +
            writer.WriteValue64(Section.JumpRomSize) +
            writer.WriteValue64(Section.TestJumpRomSize) +
            writer.WriteValue64(Section.SectionRomCount) +
            writer.WriteValue64(Section.RomSize) +
            writer.WriteValue8(Section.BaseMute) +
            writer.WriteValue64(Section.MuteLength) +
            writer.WriteValue32(Section.SectionId) +
            writer.WriteValue64(Section.OtpRomSize);
    }
}
