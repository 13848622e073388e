using Quaneno.Core;
using Quaneno.Audio.Nyw.NywSection;
using Quaneno.Audio.Wave.WaveCue;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Drawing;

namespace Quaneno.Audio.Nyw
{
    /// <summary>
    /// Writes a RIFF-style container with the form type "NYW ": each chunk is written with a zero
    /// length, filled, then the length is patched in place. The finished file is encrypted
    /// afterwards by the static CreateFile overloads that take a byte array.
    /// </summary>
    public class NywFileWriter : IDisposable
    {
        private Stream outStream;
        private Writer writer;

        protected NywFileWriter(string fileName, NywFormat format, byte[] dataArray)
        {
            outStream = File.Create(fileName);
            writer = new Writer(outStream);
            StartWrite(format, fileName, dataArray);
        }
        protected NywFileWriter(string fileName, NywFormat format, Stream dataStream)
        {
        }
        protected NywFileWriter(string fileName, NywFormat format, NywInfo nywInfo, Quaneno.Audio.Wave.WaveCue.WaveCuePoint[] cuePoints, byte[] dataArray)
        {
            outStream = File.Create(fileName);
            writer = new Writer(outStream);
            StartWrite(format, nywInfo, cuePoints, fileName, dataArray);
        }
        protected NywFileWriter(string fileName, NywFormat format, NywInfo Qformat, Stream dataStream)
        { }
        private void StartWrite(NywFormat format, string fileName, byte[] dataArray)
        {
            int size = 0;
            // Keep a record of where we are on the start of the RIFF block, but
            // write zero for now
            long posRiffSizeEntry = writer.Position;
            // Write the RIFF header, the entire length gets corrected later
            writer.WriteRiffHeaderChunk(0, "NYW ");

            // Serialize fmt chunk where the wave format is described

            size += WritefmtChunk(format);

            // Serialize audio data chunk where the PCM samples are stored

            size += WritedataChunk(dataArray);

            size += WritePropertiesChunk(format);
            // Back up to where we stored the entire file length RIFF size entry,
            // and write its size now we know the actual value

            long saveWriterPosition = writer.Position;

            // Seeking back to patch the size requires outStream to be seekable, which File.Create
            // provides.
            writer.Position = posRiffSizeEntry;

            // RIFF size counts the 4-byte form type plus every chunk that follows, so 4 is added
            // to the sum of the chunk sizes, each header included.
            writer.WriteRiffHeaderChunk(size + 4, "NYW ");

            // Restore the writer position
            writer.Position = saveWriterPosition;
        }

        private void StartWrite(NywFormat format, NywInfo nywInfo, ICollection<WaveCuePoint> cuePoints, string fileName, byte[] dataArray)
        {
            int chunkSize = 0;
            // Keep a record of where we are on the start of the RIFF block, but
            // write zero for now
            long posRiffSizeEntry = writer.Position;

            // Write the RIFF header, the entire length gets corrected later
            writer.WriteRiffHeaderChunk(0, "NYW ");

            // Serialize fmt chunk where the wave format is described

            chunkSize += WritefmtChunk(format);

            // Serialize audio data chunk where the PCM samples are stored

            chunkSize += WritedataChunk(dataArray);

            // Chunk order here fixes the file layout: fmt, data, cue, elst, sect, segt, then the
            // info list. A null cue array, null sections or null segments, or an empty envelope
            // list, writes no chunk and adds 0.
            chunkSize += WriteCueChunk(cuePoints);

            chunkSize += WriteenvListChunk(nywInfo);



            // Serialize the section chunk where the information of the voice section is saved
            chunkSize += WriteSectionChunk(nywInfo.Sections);

            // Serialize the segment chunk where the information of the segment
            chunkSize += WriteSegmentChunk(nywInfo.SegmentInfo);


            // The info list must come last so its computed length ends exactly at the end of the
            // file.
            chunkSize += WritePropertiesChunk(format, nywInfo);
            // Back up to where we stored the entire file length RIFF size entry,
            // and write its size now we know the actual value
            long saveWriterPosition = writer.Position;

            writer.Position = posRiffSizeEntry;

            writer.WriteRiffHeaderChunk(chunkSize + 4, "NYW ");

            // Restore the writer position
            writer.Position = saveWriterPosition;
        }
        public static void CreateFile(string fileName, NywFormat format, byte[] dataArray)
        {
            // The writer must be disposed, which flushes and closes the file, before EncryFunction
            // rereads it from disk; the using block enforces that order.
            using (new NywFileWriter(fileName, format, dataArray))
            {
            }
            EncryFunction(fileName);
        }
        /// <summary>
        /// This overload and the NywInfo/Stream one skip encryption, unlike the byte-array
        /// overloads.
        /// </summary>
        public static void CreateFile(string fileName, NywFormat format, Stream dataStream)
        {
            using (new NywFileWriter(fileName, format, dataStream))
            {
            }
        }
        public static void CreateFile(string fileName, NywFormat format, NywInfo nywInfo, WaveCuePoint[] cuePoints, byte[] dataArray)
        {
            using (new NywFileWriter(fileName, format, nywInfo, cuePoints, dataArray))
            {
            }
            EncryFunction(fileName);

        }

        public static void CreateFile(string fileName, NywFormat format, NywInfo Qformat,Stream dataStream)
        {
                using (new NywFileWriter(fileName, format, Qformat, dataStream))
                {

                }
           
        }
        /// <summary>
        /// Returns the header size plus the payload size. The second WriteChunkHeader call's return
        /// value is added to the payload count, and the RIFF total relies on that sum.
        /// </summary>
        internal int WritefmtChunk(NywFormat properties)
        {
            int size = 0;

            // Keep a record of where we are on the start of the FORMAT block, but
            // write zero for now
            long posFormatLengthEntry = writer.Position;

            writer.WriteChunkHeader("fmt ", 0);

            size += writer.WriteStream(new MemoryStream(this.fmtData(properties)));

            // Seek back to the FORMAT block length, so that the wave blobk length can be
            // corrected now that we know how large it is.
            long saveWriterPosition = writer.Position;

            writer.Position = posFormatLengthEntry;
            // Write the FORMAT block length
            size += writer.WriteChunkHeader("fmt ", size);

            // Restore the writer position
            writer.Position = saveWriterPosition;
            return size;
        }
        internal int WritedataChunk(byte[] dataArray)
        {
            int size = 0;

            // Keep a record of where we are on the start of the WAVE block, but
            // write zero for now
            long posDataLengthEntry = writer.Position;

            writer.WriteChunkHeader("data", 0);

            size += writer.WriteStream(new MemoryStream(dataArray));

            // Seek back to the WAVE block length, so that the length entry can be
            // corrected now that we know how large it is.
            long saveWriterPosition = writer.Position;

            writer.Position = posDataLengthEntry;
            // Write the WAVE block length
            size += writer.WriteChunkHeader("data", size);

            // Restore the writer position
            writer.Position = saveWriterPosition;
            return size;
        }

        private int WriteSectionChunk(ICollection<VoiceSection> sections)
        {
            // don't write anything if no section exist
            if (sections == null)
                //No need to write anything
                return 0;

            int size = 0;

            // Keep a record of where we are on the start of the WAVE block, but
            // write zero for now
            long posSectionLengthEntry = writer.Position;

            writer.WriteChunkHeader("sect", 0);

            List<byte> sectionInfo = new List<byte>();
            // Layout: int count, then per section int type, int offset, int length, int name byte
            // count, UTF-8 name bytes. A null SectionName throws here.
            sectionInfo.AddRange(BitConverter.GetBytes(sections.Count));
            foreach (var item in sections)
            {
                sectionInfo.AddRange(BitConverter.GetBytes((int)item.SectionType));
                sectionInfo.AddRange(BitConverter.GetBytes(item.SampleOffset));
                sectionInfo.AddRange(BitConverter.GetBytes(item.Length));
                var nameBytes = System.Text.Encoding.UTF8.GetBytes(item.SectionName);
                sectionInfo.AddRange(BitConverter.GetBytes(nameBytes.Length));
                sectionInfo.AddRange(nameBytes);
            }
            size += writer.WriteStream(new MemoryStream(sectionInfo.ToArray()));

            // Seek back to the WAVE block length, so that the length entry can be
            // corrected now that we know how large it is.
            long saveWriterPosition = writer.Position;

            writer.Position = posSectionLengthEntry;
            // Write the WAVE block length
            size += writer.WriteChunkHeader("sect", size);

            // Restore the writer position
            writer.Position = saveWriterPosition;
            return size;
        }

        private int WriteSegmentChunk(int[] segments)
        {
            // don't write anything if no section exist
            if (segments == null)
                //No need to write anything
                return 0;

            int size = 0;

            // Keep a record of where we are on the start of the WAVE block, but
            // write zero for now
            long posSegmentLengthEntry = writer.Position;

            writer.WriteChunkHeader("segt", 0);

            List<byte> sectionInfo = new List<byte>();
            // Layout: int count followed by one int per index, so 3 indices take 4 + 12 = 16
            // payload bytes.
            sectionInfo.AddRange(BitConverter.GetBytes(segments.Length));
            foreach (var item in segments)
            {
                sectionInfo.AddRange(BitConverter.GetBytes(item));
            }

            size += writer.WriteStream(new MemoryStream(sectionInfo.ToArray()));

            // Seek back to the WAVE block length, so that the length entry can be
            // corrected now that we know how large it is.
            long saveWriterPosition = writer.Position;

            writer.Position = posSegmentLengthEntry;
            // Write the WAVE block length
            size += writer.WriteChunkHeader(NywSegment.SegmentChunk.CHUNK_ID, size);

            // Restore the writer position
            writer.Position = saveWriterPosition;
            return size;
        }
        private int WriteCueChunk(ICollection<WaveCuePoint> cuePoints)
        {
            if (cuePoints == null)
            {
                return 0;
            }
            int size = 0;
            long posCUELengthEntry = writer.Position;
            writer.WriteChunkHeader("cue ", 0);
            List<byte> cueInfo = new List<byte>();
            // Each cue entry is six fields in the order ID, Position, DataChunkID, ChunkStart,
            // BlockStart, SampleOffset, after an int count.
            cueInfo.AddRange(BitConverter.GetBytes(cuePoints.Count));
            foreach (var item in cuePoints)
            {
                cueInfo.AddRange(BitConverter.GetBytes(item.ID));
                cueInfo.AddRange(BitConverter.GetBytes(item.Position));
                cueInfo.AddRange(BitConverter.GetBytes(item.DataChunkID));
                cueInfo.AddRange(BitConverter.GetBytes(item.ChunkStart));
                cueInfo.AddRange(BitConverter.GetBytes(item.BlockStart));
                cueInfo.AddRange(BitConverter.GetBytes(item.SampleOffset));
            }
            size += writer.WriteStream(new MemoryStream(cueInfo.ToArray()));
            long saveWriterPosition = writer.Position;
            writer.Position = posCUELengthEntry;
            size += writer.WriteChunkHeader("cue ", size);
            writer.Position = saveWriterPosition;
            return size;
        }
        internal int WriteenvListChunk(NywInfo properties)
        {
            int result = 0;
            // A null or empty envelope list writes no chunk, so readers must treat elst as
            // optional.
            if (properties.EnvList == null || properties.EnvList.Count == 0)
                return result;
            long position = this.writer.Position;
            this.writer.WriteChunkHeader("elst", 0);
            result += this.writer.WriteStream(new MemoryStream(this.envListData(properties)));
            long endPosition = this.writer.Position;
            this.writer.Position = position;
            result += this.writer.WriteChunkHeader("elst", result);
            this.writer.Position = endPosition;
            return result;
        }
        internal int WritePropertiesChunk(NywFormat properties)
        {
            long position = this.writer.Position;
            this.writer.WriteListChunkHeader("info", 0);
            int size = 0;
            // Each subchunk is an "iver" header with a 4-byte size followed by a 32-bit value.
            size += this.writer.WriteChunkHeader("iver", 4);
            size += this.writer.WriteValue32(properties.Version);
            long endPosition = this.writer.Position;
            this.writer.Position = position;
            int result = this.writer.WriteListChunkHeader("info", size);
            this.writer.Position = endPosition;
            // Returns the list header size plus the subchunk bytes, matching how the other
            // Write*Chunk methods report their totals.
            return result + size;
        }
        internal int WritePropertiesChunk(NywFormat format, NywInfo Qformat)
        {
            long position = this.writer.Position;
            this.writer.WriteListChunkHeader("info", 0);
            int size = 0;
            size += this.writer.WriteChunkHeader("iver", 4);
            size += this.writer.WriteValue32(format.Version);
            size += this.writer.WriteChunkHeader("pmod", 4);
            size += this.writer.WriteValue32(Qformat.PlayMode);
            // A value of -1 marks an unset property; that subchunk is then omitted entirely rather
            // than written as -1.
            if (Qformat.BasePitch != -1)
            {
                size += this.writer.WriteChunkHeader("bapc", 4);
                size += this.writer.WriteValue32(Qformat.BasePitch);
            }
            if (Qformat.MaxPitch != -1)
            {
                size += this.writer.WriteChunkHeader("mxpc", 4);
                size += this.writer.WriteValue32(Qformat.MaxPitch);
            }
            if (Qformat.MinPitch != -1)
            {
                size += this.writer.WriteChunkHeader("mnpc", 4);
                size += this.writer.WriteValue32(Qformat.MinPitch);
            }
            if (Qformat.Facotr != -1)
            {
                size += this.writer.WriteChunkHeader("fact", 4);
                size += this.writer.WriteValue32(Qformat.Facotr);
            }
            if (Qformat.Tempo != -1)
            {
                size += this.writer.WriteChunkHeader("tmpo", 4);
                size += this.writer.WriteValue32(Qformat.Tempo);
            }
            if (Qformat.Step != -1)
            {
                size += this.writer.WriteChunkHeader("step", 4);
                size += this.writer.WriteValue32(Qformat.Step);
            }
            if (Qformat.Interval != -1)
            {
                size += this.writer.WriteChunkHeader("itvl", 4);
                size += this.writer.WriteValue32(Qformat.Interval);
            }
            long endPosition = this.writer.Position;
            this.writer.Position = position;
            int result = this.writer.WriteListChunkHeader("info", size);
            this.writer.Position = endPosition;
            return result + size;
        }    


        /// <summary>
        /// Builds the 16-byte PCM fmt payload, little-endian. Channels, BlockAlign and
        /// BitsPerSample are stored as one low byte plus a zero byte, so values above 255 are
        /// truncated.
        /// </summary>
        public byte[] fmtData(NywFormat nyw)
        {
            List<byte> lsits = new List<byte>()
            {
                1,0//AudioFormat: PCM = 1
            };
            int fieldValue = nyw.Channels;
            lsits.Add((byte)fieldValue);
            lsits.Add((byte)0);

            fieldValue = nyw.SampleRate;
            // Splits the value into four little-endian bytes. For example 44100 gives 0x44, 0xAC,
            // 0x00, 0x00. A negative value makes Convert.ToByte throw.
            int temp = fieldValue % 65536;
            int high = fieldValue / 65536;
            lsits.Add(Convert.ToByte(temp % 256));
            lsits.Add(Convert.ToByte(temp / 256));
            lsits.Add(Convert.ToByte(high % 256));
            lsits.Add(Convert.ToByte(high / 256));

            fieldValue = nyw.AverageBytesPerSecond;
            temp = fieldValue % 65536;
            high = fieldValue / 65536;
            lsits.Add(Convert.ToByte(temp % 256));
            lsits.Add(Convert.ToByte(temp / 256));
            lsits.Add(Convert.ToByte(high % 256));
            lsits.Add(Convert.ToByte(high / 256));

            fieldValue = nyw.BlockAlign;
            lsits.Add((byte)fieldValue);
            lsits.Add(0x00); //文件块对齐bits

            fieldValue = nyw.BitsPerSample;
            lsits.Add((byte)fieldValue);
            lsits.Add(0x00);

            return lsits.ToArray();
        }
        /// <summary>
        /// Payload: a 4-byte count, then per point X and Y truncated to int, 4 bytes each
        /// little-endian. Three points give 4 + 3 × 8 = 28 bytes. Negative coordinates throw in
        /// Convert.ToByte.
        /// </summary>
        public byte[] envListData(NywInfo nyw)
        {
            List<byte> lsits = new List<byte>();
            int pointCount = nyw.EnvList.Count;
            int temp = pointCount % 65536;
            int high = pointCount / 65536;
            lsits.Add(Convert.ToByte(temp % 256));
            lsits.Add(Convert.ToByte(temp / 256));
            lsits.Add(Convert.ToByte(high % 256));
            lsits.Add(Convert.ToByte(high / 256));
            foreach (PointF cur in nyw.EnvList)
            {
                int x = (int)cur.X;
                temp = x % 65536;
                high = x / 65536;
                lsits.Add(Convert.ToByte(temp % 256));
                lsits.Add(Convert.ToByte(temp / 256));
                lsits.Add(Convert.ToByte(high % 256));
                lsits.Add(Convert.ToByte(high / 256));
                int y = (int)cur.Y;
                temp = y % 65536;
                high = y / 65536;
                lsits.Add(Convert.ToByte(temp % 256));
                lsits.Add(Convert.ToByte(temp / 256));
                lsits.Add(Convert.ToByte(high % 256));
                lsits.Add(Convert.ToByte(high / 256));
            }
            return lsits.ToArray();
        }

        /// <summary>
        /// Encrypts the whole file in memory, including the headers, so the entire file must fit in
        /// a byte array.
        /// </summary>
        private static void EncryFunction(string filePath)
        {
            var data = File.ReadAllBytes(filePath);
            Cryptor.Encrypt(data);
            File.WriteAllBytes(filePath, data);
        }
        public void Close()
        {
            Dispose();
        }

        /// <summary>
        /// Closing outStream is placed in a finally block so a failed flush still releases the file
        /// handle. Setting both fields to null makes a second Dispose or Close a no-op.
        /// </summary>
        public void Dispose()
        {
            if (outStream != null)
            {
                try
                {
                    outStream.Flush();
                }
                finally
                {
                    outStream.Close();
                }
            }
            if (writer != null)
            {
                writer.Dispose();
            }
            outStream = null;
            writer = null;
        }
    }

    internal class Writer : RiffFileWriter
    {
        public Writer(Stream outStream)
            : base(outStream)
        {
        }
    }
}
