/*
 * Writes a v5x RIFF file in a set order. The constructor writes the fmt chunk, the differential
 * and non-differential table chunks, and a data chunk header whose size is zero for now. WriteData
 * then appends voice bytes and keeps count of them, and Dispose seeks back to write the real data
 * size. VoiceScaleTable supplies each table chunk's body and size, V5xFormat supplies the fmt
 * fields, and FileConverterVersion becomes the file's tag string.
 */
using System;
using System.IO;
using Quaneno.Core.Files.V5xFile;
using Quaneno.Core.New;
using Quaneno.Core.Files.V5xFile.Factory;

namespace Quaneno.Core
{
    /// <summary>
    /// v5x 檔Wirter, 負責將檔案格式轉換過後的 QUANENO 檔案寫入
    /// </summary>
    [Obsolete("預設 2015/11 移除")]
    public class V5xFileWriter : QuanenoRiffFileWriter
    {
        /// <summary>
        /// The stream offset of the data chunk's 4-byte size field, which Dispose overwrites.
        /// </summary>
        private long DataChunkSizePos;
        /// <summary>
        /// data chunk content size (不包含 chunk identifier & chunk content size)
        /// </summary>
        private long DataChunkSize;

        public V5xFileWriter(string fileName,
            FileConverterVersion converterVersion, V5xFormat format,
            VoiceScaleTable differential, VoiceScaleTable non_differential)
            : this(new FileStream(fileName, FileMode.Create, FileAccess.ReadWrite, FileShare.Read), converterVersion, format, differential, non_differential)
        { }
        public V5xFileWriter(Stream outStream, FileConverterVersion converterVersion, V5xFormat format,
            VoiceScaleTable differential, VoiceScaleTable non_differential)
            : base(outStream, "v5x ", new V5xFileInfo(converterVersion))
        {
            // This order fixes the chunk layout on disk, and the data header must come last,
            // because WriteData appends directly after it.
            WriteFormatChunk(format);
            WriteTablChunk("dtb ", differential);
            WriteTablChunk("ndtb", non_differential);
            WriteDataChunkHeader();
        }


        private void WriteFormatChunk(V5xFormat format)
        {
            // Twenty bytes: five 32-bit fields, in order sample rate, factor level, QIO, QIO table
            // length and mute.
            int chunk_content_size = 20;
            WriteChunkHeader("fmt ", chunk_content_size);
            //sample rate
            WriteValue32(format.SampleRate);
            //encoding factor            
            WriteValue32(FactorLevelConverter.ToValue(ChipSeries.NY5AA, format.Factor));
            //QIO
            WriteValue32(format.QIO);
            // Example of the factor field: NY5AA numbering is always used here, so F6 is written
            // as 6, PCM as 13, and any factor outside that map as 1.
            WriteValue32(format.QioTableLength);
            WriteValue32(format.Mute);
        }

        private void WriteDataChunkHeader()
        {
            // The size is written as 0 for now. The size field is the last 4 bytes of the header,
            // so Position - 4 locates it for the patch in Dispose.
            WriteChunkHeader("data", 0);
            //紀錄chunk content size location
            DataChunkSizePos = this.Position - 4;
        }

        private void WriteTablChunk(string chunkId, VoiceScaleTable table)
        {
            // The chunk size counts the 4-byte ID plus 4 bytes per element. For example, a 2x3
            // table gives 6 * 4 + 4 = 28.
            WriteChunkHeader(chunkId, table.Length);
            WriteValue32(table.ID);
            int[,] t = table.Table;
            int top = t.GetUpperBound(0);
            int bottom = t.GetUpperBound(1);
            // Elements are written row by row, with the second index changing fastest, using the
            // array's own bounds.
            for (int i = t.GetLowerBound(0); i <= top; i++)
            {
                for (int j = t.GetLowerBound(1); j <= bottom; j++)
                {
                    int value = t[i, j];
                    WriteValue32(value);//每個 table 項目都是 4 byte 
                }
            }
        }
        /// <summary>
        /// 寫入語音資料
        /// </summary>
        /// <param name="data"></param>
        /// <param name="offset"></param>
        /// <param name="count"></param>
        public void WriteData(byte[] data, int offset, int count)
        {
            // Every byte written through this method is counted in DataChunkSize, so all voice
            // data must go through here for the patched size to match.
            this.Write(data, offset, count);
            //voice data content size + 音元 size
            DataChunkSize += count;
        }

        /// <summary>
        /// v5x data chunk content size (不包含 chunk identifier & chunk content size)
        /// </summary>
        public override long Length
        {
            // This returns only the data chunk's content size, not the length of the stream.
            get { return DataChunkSize; }
        }

        public override void Dispose()
        {   //回到 data chunk content size的位置紀錄正確的值
            // The header size field is overwritten with the final count. This must run before
            // base.Dispose, while the stream is still open.
            this.Position = DataChunkSizePos;
            WriteValue32(DataChunkSize);
            base.Dispose();
        }

        #region class V5xFileRiffHeader
        private class V5xFileInfo : QuanenoRiffFileInfo
        {
            public V5xFileInfo(FileConverterVersion converterVersion)
            {
                this.Copyright = "Copyright (C) Quaneno 2011. All Rights Reserved.";
                this.Version = new Version(2, 0, 0, 0);
                // The only tag is the converter string, for example "Name 4.5.10.1801".
                this.QuanenoRiffFileTags = new QuanenoRiffFileTagCollection(new string[] { converterVersion.ToString() });
            }
        }
        #endregion
    }

    #region Others
    [Obsolete("預設 2015/11 移除")]
    public class VoiceScaleTable
    {
        /// <summary>
        /// A new table gets ID 1 and a zero-filled array of the given dimensions.
        /// </summary>
        public VoiceScaleTable(int heigh, int width)
        {
            this.ID = 1;
            this.Table = new int[heigh, width];
        }
        public VoiceScaleTable(int id, int[,] table)
        {
            this.ID = id;
            this.Table = table;
        }

        public int ID { get; set; }
        public int[,] Table { get; set; }

        internal int Length
        {
            get
            {
                // Table.Length is the total element count across both dimensions. Adding 4 covers
                // the ID field written before the elements.
                return (Table.Length * 4) + 4;
            }
        }
    }
    /// <summary>
    /// 表示一個 Converter 的資訊 ex: "sound2Telrevan V4.5.10.1801"
    /// </summary>
    public class FileConverterVersion
    {
        /// <summary>
        /// The default is an empty name and version 1.0.0.0.
        /// </summary>
        public FileConverterVersion()
        {
            this.Name = string.Empty;
            this.DllVersion = new Version(1, 0, 0, 0);
        }
        /// <summary>
        /// 內部用建構
        /// </summary>
        /// <param name="libraryName"></param>
        /// <param name="libraryVersion"></param>
        internal FileConverterVersion(string libraryName, string libraryVersion)
        {
            this.Name = libraryName;
            // The string is parsed leniently; any failure gives version 1.0.0.0.
            this.DllVersion = CovertToVersion(libraryVersion);
        }
        public FileConverterVersion(string libraryName, Version libraryVersion)
        {
            this.Name = libraryName;
            this.DllVersion = libraryVersion;
        }
        /// <summary>
        /// convetert library 名稱
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// convetert library 版本
        /// </summary>
        public Version DllVersion { get; set; }
        /// <summary>
        /// 轉成單一字串
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Gives "Name Version", e.g. "sound2Telrevan 4.5.10.1801" when FullVersion prints all four
            // parts.
            return string.Format("{0} {1}", this.Name, this.DllVersion.FullVersion);
        }
        /// <summary>
        /// 字串轉成 Version
        /// </summary>
        /// <param name="version"></param>
        /// <returns></returns>
        private Version CovertToVersion(string version)
        {
            try
            {
                int a = 1, b = 0, c = 0, d = 0;
                string[] v = version.Split(new char[] { '.' });
                if (v.Length >= 1)
                {
                    a = int.Parse(v[0]);
                }
                if (v.Length >= 2)
                {
                    b = int.Parse(v[1]);
                }
                if (v.Length >= 3)
                {
                    c = int.Parse(v[2]);
                }
                if (v.Length >= 4)
                {
                    d = int.Parse(v[3]);
                }
                return new Version(a, b, c, d);
            }
            catch
            {
                return new Version(1, 0, 0, 0);
            }
        }
    }
    /// <summary>
    /// V5xFileWirter V5x chunk format
    /// </summary>
    [Obsolete("預設 2015/11 移除")]
    public class V5xFormat
    {
        private int sampleRate = 0;
        public int SampleRate
        {
            get { return sampleRate; }
            set { sampleRate = value; }
        }
        /// <summary>
        /// By default the factor is F6 and every other field is zero or false.
        /// </summary>
        private VoiceEncodingFactor factor = VoiceEncodingFactor.F6;
        public VoiceEncodingFactor Factor
        {
            get { return factor; }
            set { factor = value; }
        }
        private bool qio = false;
        public bool QIO
        {
            get { return qio; }
            set { qio = value; }
        }
        private bool mute = false;

        public bool Mute
        {
            get { return mute; }
            set { mute = value; }
        }
        private int qioTableLength = 0;
        public int QioTableLength
        {
            get { return qioTableLength; }
            set { qioTableLength = value; }
        }
    }

    #endregion
}
