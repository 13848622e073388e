/*
 * Writes a v7x RIFF file. The constructor writes the fmt chunk, an optional wave-mark chunk, the
 * non-differential table chunk, and a data chunk header with a placeholder size. WriteData appends
 * voice bytes and counts them, and Dispose seeks back to store the real data size. Both the
 * wave-mark and data sizes are written as placeholders and then overwritten once the real byte
 * count is known.
 */
using System;
using System.IO;
using System.Text;
using Quaneno.Core.Files.V7xFile;
using Quaneno.Core.Files.V5xFile.Factory;
using Quaneno.Core.New;

namespace Quaneno.Core
{
    /// <summary>
    /// v7x 檔Wirter, 負責將 .QuanenoRiffFile 格式，寫入
    /// </summary>
    [Obsolete("預設 2015/11 移除")]
    public class V7xFileWirter : QuanenoRiffFileWriter
    {
        /// <summary>
        /// The offset of the wave-mark chunk's size field, which is overwritten once all marks have
        /// been written.
        /// </summary>
        private long chunkSizePosition_WaveMark;
        /// <summary>
        /// The running byte count of the wave-mark chunk body. It starts at 0 and is added to
        /// during the single call made from the constructor.
        /// </summary>
        private long chunkSize_WaveMark;

        /// <summary>
        /// The offset of the data chunk's 4-byte size field, which Dispose overwrites.
        /// </summary>
        private long DataChunkSizePos;
        /// <summary>
        /// data chunk content size (不包含 chunk identifier & chunk content size)
        /// </summary>
        private long DataChunkSize;

        public V7xFileWirter(string fileName,
            FileConverterVersion converterVersion, V7xFormat format,
             VoiceScaleTable non_differential, V7xWaveMark[] marks)
            : this(new FileStream(fileName, FileMode.Create, FileAccess.ReadWrite, FileShare.Read), converterVersion, format, non_differential, marks)
        { }
        public V7xFileWirter(Stream outStream, FileConverterVersion converterVersion, V7xFormat format,
             VoiceScaleTable non_differential, V7xWaveMark[] marks)
            : base(outStream, ChunkID.MainChunkID, new V7xFileInfo(converterVersion))
        {
            // The order differs from v5x: here wave marks come before the table, and only the
            // non-differential table is written.
            WriteFormatChunk(format);
            WriteWaveMarkChunk(marks);
            WriteScaleTableChunk(non_differential);
            WriteDataChunkHeader();
        }


        private void WriteFormatChunk(V7xFormat format)
        {
            // Twelve bytes: three 32-bit fields, in order sample rate, factor level and noise
            // filter.
            int chunk_content_size = 12;
            WriteChunkHeader(ChunkID.FormatChunkID, chunk_content_size);
            //sample rate
            WriteValue32(format.SampleRate);
            //encoding factor            
            WriteValue32(FactorLevelConverter.ToValue(ChipSeries.NY7AA, format.Factor));
            //NoiseFilter
            WriteValue32(format.NoiseFilter);
        }
        private void WriteDataChunkHeader()
        {
            WriteChunkHeader(ChunkID.DataChunkID, 0);
            //紀錄chunk content size location
            DataChunkSizePos = this.Position - 4;
        }
        private void WriteScaleTableChunk(VoiceScaleTable table)
        {
            WriteChunkHeader(ChunkID.NonDifferentalTableChunkID, table.Length);
            WriteValue32(table.ID);
            int[,] t = table.Table;
            int top = t.GetUpperBound(0);
            int bottom = t.GetUpperBound(1);
            for (int i = t.GetLowerBound(0); i <= top; i++)
            {
                for (int j = t.GetLowerBound(1); j <= bottom; j++)
                {
                    int value = t[i, j];
                    WriteValue32(value);//每個 table 項目都是 4 byte 
                }
            }
        }
        private void WriteWaveMarkChunk(V7xWaveMark[] marks)
        {
            // When there are no marks, no wave-mark chunk is written at all.
            if (marks == null || marks.Length == 0)
            {
                return;
            }
            WriteChunkHeader(ChunkID.WaveMarkChunkID, 4);
            // The size 4 written above is only a placeholder; this records where it sits so it can
            // be overwritten.
            chunkSizePosition_WaveMark = Position - 4;

            WriteValue32(marks.Length);
            foreach (var item in marks)
            {
                WriteValue32(item.ID);
                WriteValue32(item.SampleOffset);
                // Mark text is stored as UTF-8 preceded by its byte length, so the chunk size
                // depends on byte count, not character count.
                byte[] bytes = Encoding.UTF8.GetBytes(item.Text);
                WriteValue32(bytes.Length);
                this.Write(bytes,0,bytes.Length);
                // Each mark adds 12 fixed bytes plus its text bytes. For example, texts "A" and
                // "ab" give 13 + 14, and adding the 4-byte count makes 31.
                chunkSize_WaveMark += (4+4+4+bytes.Length);//+wav inde+wav sample index + wav text size+wave text byte count
            }
            chunkSize_WaveMark += 4; //+ wav count
            // The end position is saved, the size field is overwritten, and then the stream
            // returns to the end so the next chunk follows the marks.
            long endPosition = Position;
            Position = chunkSizePosition_WaveMark;
            WriteValue32(chunkSize_WaveMark);
            Position = endPosition;
        }

        /// <summary>
        /// 寫入語音資料
        /// </summary>
        /// <param name="data"></param>
        /// <param name="offset"></param>
        /// <param name="count"></param>
        public void WriteData(byte[] data, int offset, int count)
        {
            // All voice bytes must go through here so that the count written in Dispose matches
            // the data on disk.
            this.Write(data, offset, count);
            //voice data content size + 音元 size
            DataChunkSize += count;
        }

        /// <summary>
        /// v7x data chunk content size (不包含 chunk identifier & chunk content size)
        /// </summary>
        public override long Length
        {
            // This returns only the data chunk's content size, not the length of the stream.
            get { return DataChunkSize; }
        }

        public override void Dispose()
        {   //回到 data chunk content size的位置紀錄正確的值
            // The data size is overwritten before base.Dispose, while the stream is still
            // writable.
            this.Position = DataChunkSizePos;
            WriteValue32(DataChunkSize);
            base.Dispose();
        }
        #region class V7xFileRiffHeader
        private class V7xFileInfo : QuanenoRiffFileInfo
        {
            public V7xFileInfo(FileConverterVersion converterVersion)
            {
                this.Copyright = "Copyright (C) Quaneno 2011. All Rights Reserved.";
                this.Version = new Version(1, 0, 0, 0);
                this.QuanenoRiffFileTags = new QuanenoRiffFileTagCollection(new string[] { converterVersion.ToString() });
            }
        }

        #endregion
    }
}
