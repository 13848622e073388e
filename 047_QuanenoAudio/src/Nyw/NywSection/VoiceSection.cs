/*
 * Describes one stretch of audio by type, sample offset, length and name. It reads or writes it as
 * three Int32 values followed by a length-prefixed UTF-8 name.
 */
using Quaneno.Audio.Wave;
using System;
using System.Text;
using System.IO;

namespace Quaneno.Audio.Nyw.NywSection
{
    public class VoiceSection
    {
        /// <summary>
        /// This constructor makes a Voice section with an empty name. The other constructors chain
        /// through it and then replace the type and the name.
        /// </summary>
        public VoiceSection(int sampleOffset, int length)
        {
            this.SectionType = SectionType.Voice;
            this.SectionName = string.Empty;
            this.SampleOffset = sampleOffset;
            this.Length = length;
        }
        public VoiceSection(SectionType type, int sampleOffset, int length)
            : this(sampleOffset, length)
        {
            this.SectionType = type;
        }
        public VoiceSection(SectionType type, int sampleOffset, int length, string secitonName)
            : this(type, sampleOffset, length)
        {
            SectionName = secitonName;
        }
        public VoiceSection(BinaryReader br)
        {
            this.SectionType = (SectionType)br.ReadInt32();
            SampleOffset = br.ReadInt32();
            Length = br.ReadInt32();
            int byteLength = br.ReadInt32();
            // Whitespace around the decoded name is trimmed, so a name saved with leading or
            // trailing spaces comes back without them.
            this.SectionName = Encoding.UTF8.GetString(ReadNameBytes(br, byteLength)).Trim();
        }

        /// <summary>
        /// Reads up to count bytes in pieces of at most 4096 bytes. If the stream ends early, the
        /// loop stops and the result is shorter than count instead of throwing. For a count of
        /// 5000, it reads 4096 bytes and then 904.
        /// </summary>
        private static byte[] ReadNameBytes(BinaryReader br, int count)
        {
            if (count < 0)
                throw new ArgumentOutOfRangeException("count");
            using (var ms = new MemoryStream())
            {
                byte[] buffer = new byte[4096];
                int remaining = count;
                while (remaining > 0)
                {
                    int read = br.Read(buffer, 0, Math.Min(buffer.Length, remaining));
                    if (read == 0)
                        break;
                    ms.Write(buffer, 0, read);
                    remaining -= read;
                }
                return ms.ToArray();
            }
        }

        public void Serialize(BinaryWriter writer)
        {
            writer.Write((int)this.SectionType);
            writer.Write(SampleOffset);
            writer.Write(Length);

            // As in NywFileWriter's section layout, the name byte count precedes these bytes.
            byte[] nameBytes = Encoding.UTF8.GetBytes(SectionName);
            writer.Write(nameBytes.Length);
            writer.Write(nameBytes);
        }

        public SectionType SectionType { get; set; }

        public int Length { get; set; }

        public int SampleOffset { get; set; }

        public string SectionName { get; set; }

        /// <summary>
        /// Returns only the name, so a section shown in a list displays as its name.
        /// </summary>
        public override string ToString()
        {
            return SectionName;
        }

        public int ChunkSize
        {
            get
            {
                var strIdBytes = System.BitConverter.GetBytes(WaveInterop.mmioStringToFOURCC(SectionName, 0));
                return 12 + strIdBytes.Length;
            }
        }
    }
}
