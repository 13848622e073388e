/*
 * Reads the MDB/MD2 RIFF layout and exposes its embedded MIDI entries and its IDB block.
 * Md2PastFileReader copies the whole input into a memory stream, checks the header format id, then
 * looks up the "mhdr" and "ihdr" chunks. The MIDI header goes to QuanenoRiffMd2MidiFiles, which
 * builds one QuanenoRiffMd2MidiFile per sub-chunk, each slicing its bytes out of the shared "mids"
 * data chunk. Md2MidiData is the resulting entry type; it can also be loaded from a path and
 * serialized through its nested chunk helpers. Every helper seeks the one shared BinaryReader and
 * restores the position it found.
 */
using Quaneno.Util;
using Quaneno.Core;
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;

namespace Quaneno.QFile
{
    /// <summary>
    /// 从Md2文件类中提取其中的结果、midi波形和中断的处理程序
    /// </summary>
    internal class Md2PastFileReader : IMd2FileReader
    {
        #region member

        /// <summary>
        /// 缓存文件二进制读操作类
        /// </summary>
        private BinaryReader BinaryReader;

        /// <summary>
        /// 原始文件流
        /// </summary>
        private Stream stream;

        /// <summary>
        /// 原始文件流
        /// </summary>
        private Stream SrcStream
        {
            get;
            set;
        }

        /// <summary>
        /// Riff格式头
        /// </summary>
        private RiffFileHeader Header
        {
            get;
            set;
        }

        /// <summary>
        /// Riff块集
        /// </summary>
        private RiffChunkCollection Chunks
        {
            get;
            set;
        }
        #endregion

        #region Read

        /// <summary>
        /// Md2Midi列表
        /// </summary>
        public List<Md2MidiData> MidiDatas
        {
            get;
            private set;
        }

        /// <summary>
        /// 结果数据
        /// </summary>
        public IdbFileData IdbDatas
        {
            get;
            private set;
        }

        /// <summary>
        /// Md2信息
        /// </summary>
        public Md2FileInfo FileInfo
        {
            get
            {
                // Builds a new default Md2FileInfo on every call. Nothing read from the file is
                // stored in it, and changes made to the returned object are lost.
                return new Md2FileInfo();
            }
        }

        /// <summary>
        /// 文件路径
        /// </summary>
        internal string FilePath
        {
            get;
            private set;
        }
        #endregion

        #region enum

        /// <summary>
        /// Riffチャンク名列挙子
        /// </summary>
        enum ChunkId
        {
            /// <summary>
            /// Midi数据头部信息id
            /// </summary>
            [Description("mhdr")]
            Midi_Data_Header,
            /// <summary>
            /// Idb数据头部信息id
            /// </summary>
            [Description("ihdr")]
            Idb_Data_Header,
			/// <summary>
			/// Midi数据id
			/// </summary>
			[Description("mids")]
			Midi_Data,
			/// <summary>
			/// Idb数据id
			/// </summary>
			[Description("idbs")]
			Idb_Data,
		}
        #endregion

        #region Error Messenge

        /// <summary>
        /// 文件格式错误异常
        /// </summary>
        private readonly FormatException ErrorMessageException = new FormatException("not a past mdb2 file format.");

        #endregion

        #region Cunstructor

        /// <summary>
        /// Opens the file itself and leaves releaseStream at true, so Dispose closes that file.
        /// </summary>
        internal Md2PastFileReader(string fileName)
            : this(File.OpenRead(fileName))
        {
        }

        private readonly bool _releaseStream;

        internal Md2PastFileReader(Stream inStream, bool releaseStream = true)
        {
            // When this is false, Dispose leaves SrcStream open and the caller must close it.
            _releaseStream = releaseStream;

            // FilePath is set only for FileStream input; for any other stream it stays null.
            if (inStream is FileStream)
            {
                FilePath = (inStream as FileStream).Name;
            }

            // The whole file is parsed inside the constructor; on failure, Read disposes what it
            // opened before rethrowing.
            Read(inStream);
        }

        private void Read(Stream inStream)
        {
            try
            {
                // Kept only so that Dispose can close the caller's stream when releaseStream is
                // true.
                SrcStream = inStream;

                MemoryStream writeStream = new MemoryStream();

                stream = writeStream;

                // The buffer is sized to the stream's full Length and filled with one Read call.
                // It is then copied into the memory stream that all later parsing seeks within.
                long sourceLength = inStream.Length;
                byte[] buffer = new byte[sourceLength];

                inStream.Read(buffer, 0, (int)sourceLength);

                writeStream.Write(buffer, 0, (int)sourceLength);
                // Rewound so that the header is parsed from the first byte of the copy.
                writeStream.Position = 0;

                BinaryReader = new BinaryReader(writeStream);

                // ReadHeader must run before Init, because Init looks chunks up in the Chunks
                // collection that ReadHeader sets.
                ReadHeader();

                Init();
            }
            catch (Exception error)
            {
                // Releases the reader and, if owned, the source stream. The error is then rethrown
                // wrapped, keeping the original message and inner exception.
                Dispose();

                throw new Exception(error.Message, error);
            }
        }

        private void Init()
        {
            // Both results are reset first, so a file without the header chunks still yields an
            // empty list and an empty IDB entry rather than null.
            MidiDatas = new List<Md2MidiData>();

            IdbDatas = new IdbFileData()
            {
                Datas = new byte[0],
                FileType = FileType.Md2,
                FileName = string.Empty
            };

            // Enum order means the MIDI header is handled before the IDB header. Only the two
            // header ids have cases; the data chunks are reached through their headers.
            foreach (ChunkId cid in Enum.GetValues(typeof(ChunkId)))
            {
                RiffChunk chunk;

                if (Chunks.TryGetChunk(cid.GetDescription(), out chunk))
                {
                    switch (cid)
                    {
                        case ChunkId.Midi_Data_Header:
                            GetChunkMidiData(chunk);
                            break;
                        case ChunkId.Idb_Data_Header:
                            GetChunkIdbData(chunk);
                            break;
                    }
                }
            }
        }

        private void GetChunkIdbData(RiffChunk chunk)
        {
            RiffChunk idbDataChunk;

            if (Chunks.TryGetChunk(ChunkId.Idb_Data.GetDescription(), out idbDataChunk))
            {
                // The caller's position is saved here and restored at the end, so the enum loop in
                // Init is not disturbed.
                long position = BinaryReader.BaseStream.Position;

                BinaryReader.BaseStream.Position = chunk.StreamPosition;

                // The IDB header starts with an Int32 count followed by that many characters,
                // decoded with the reader's encoding. They are read only to skip them, and nothing
                // from the header ends up in IdbDatas.
                int length = BinaryReader.ReadInt32();

                BinaryReader.ReadChars(length);

                BinaryReader.BaseStream.Position = idbDataChunk.StreamPosition;

                // The IDB bytes are the whole "idbs" chunk, Length bytes from its StreamPosition.
                // The entry's name stays empty and its type is Md2.
                IdbDatas = new IdbFileData()
                {
                    Datas = new byte[idbDataChunk.Length],
                    FileType = FileType.Md2,
                    FileName = string.Empty
                };

                BinaryReader.Read(IdbDatas.Datas, 0, IdbDatas.Datas.Length);

                // Only the header chunk is flagged with EndChunk, not the "idbs" data chunk.
                chunk.EndChunk = true;

                BinaryReader.BaseStream.Position = position;
            }
        }

        /// <summary>
        /// Chunkデータを取得します。
        /// </summary>
        private void GetChunkMidiData(RiffChunk chunk)
        {
            RiffChunk binaryDataChunk;

            // Without a "mids" chunk the header is ignored and MidiDatas stays empty. Entries are
            // appended to the list, not replaced.
            if (Chunks.TryGetChunk(ChunkId.Midi_Data.GetDescription(), out binaryDataChunk))
            {
                MidiDatas.AddRange((new QuanenoRiffMd2MidiFiles(BinaryReader, chunk, binaryDataChunk)).MidiDatas);
            }
        }

        /// <summary>
        /// RifFileHeaderを読み込みます。
        /// </summary>
        private void ReadHeader()
        {
            RiffFileHeader header;

            // Accepts only the "MDB " and "MD2 " format ids, each with a trailing space. A missing
            // header or any other id throws the same FormatException instance.
            if (RiffFileManager.TryGetRiffFileHeader(BinaryReader.BaseStream, out header))
            {
                Header = header;
                Chunks = Header.Chunks;

                if (Header.FormatId != "MDB " && Header.FormatId != "MD2 ")
                {
                    throw ErrorMessageException;
                }
            }
            else
            {
                throw ErrorMessageException;
            }
        }
        #endregion

        #region Dispose

        /// <summary>
        /// 释放清空所有资源
        /// </summary>
        public void Close()
        {
            Dispose();
        }

        /// <summary>
        /// 释放清空所有资源
        /// </summary>
        public void Dispose()
        {
            // Closing the BinaryReader also closes the in-memory copy it reads. Setting the field
            // to null makes a later Dispose skip this step.
            if (BinaryReader != null)
            {
                BinaryReader.Close();
                BinaryReader = null;
            }

            // The source stream is closed only when this reader owns it.
            if (SrcStream != null && _releaseStream)
            {
                SrcStream.Close();
                SrcStream.Dispose();
            }
        }

        #endregion

        public long Length
        {
            get
            {
                // Length of the in-memory copy, which was sized from the source stream's Length in
                // Read.
                return stream.Length;
            }
        }
    }

    /// <summary>
    /// Md2Midi类
    /// </summary>
    public class Md2MidiData : AbstractFileData
    {
        /// <summary>
        /// Midi Time Base
        /// </summary>
        public TimeBase TimeBase
        {
            get;
            set;
        }
        /// <summary>
        /// Output Channel
        /// </summary>
        public int OutputChannel
        {
            get;
            set;
        }
        /// <summary>
        /// Enable Tempo Message
        /// </summary>
        public bool TempoMessage
        {
            get;
            set;
        }
        /// <summary>
        /// Enable Instrument Message
        /// </summary>
        public bool InstrumentMessage
        {
            get;
            set;
        }
        /// <summary>
        /// Enable Output AD SMOOTH
        /// </summary>
        public bool AdSmooth
        {
            get;
            set;
        }

        #region Error Messenge

        /// <summary>
        /// 文件格式错误异常
        /// </summary>
        private readonly FormatException ErrorMessageException = new FormatException("not a md2 midi file data format.");

        #endregion

        #region Constructor

        public Md2MidiData(string filePath)
            : this()
        {
            // A path with no extension or an empty base name, such as ".x", is rejected before the
            // file is opened.
            string fileExtension = Path.GetExtension(filePath);
            string fileName = Path.GetFileNameWithoutExtension(filePath);

            if (string.IsNullOrEmpty(fileExtension) || string.IsNullOrEmpty(fileName))
                throw new ArgumentException("file path error!!");

            using (FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read))
            {
                // Only the Qmd extension is accepted, compared after lower-casing the path's
                // extension. The whole file becomes Datas, its name without extension becomes
                // FileName, and any other extension throws ArgumentException.
                if (fileExtension.ToLower() == "." + FileType.Qmd.GetFileTypeExtension())
                {
                    Datas = new byte[fs.Length];
                    fs.Read(Datas, 0, Datas.Length);
                    FileType = FileType.Qmd;
                    FileName = fileName;
                }
                else
                    throw new ArgumentException("file path error!!");

            }
        }

        internal Md2MidiData()
        {
            // Every constructor reaches these defaults through this one, so fields whose chunks
            // are missing keep them.
            Initialization();
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        internal Md2MidiData(BinaryReader reader, RiffChunk infoChunk)
            : this()
        {
            try
            {
                // Position is saved so it can be restored once all sub-chunks of the info chunk
                // have been read.
                long position = reader.BaseStream.Position;

                reader.BaseStream.Position = infoChunk.StreamPosition;

                // Chunk Collection
                infoChunk.Chunks
                    = new RiffChunkCollection(RiffFileManager.ReadChunks(reader, infoChunk.StreamPosition + infoChunk.Length));

                // Fills each field whose chunk id is present among the sub-chunks; any id that is
                // absent leaves its default.
                foreach (ChunkId cid in Enum.GetValues(typeof(ChunkId)))
                {
                    RiffChunk chunk;

                    if (infoChunk.Chunks.TryGetChunk(cid.GetDescription(), out chunk))
                    {
                        switch (cid)
                        {
                            case ChunkId.FileName:
                                FileName = (new QuanenoRiffFileText(reader, chunk)).Text;
                                break;
                            case ChunkId.Data:
                                Datas = (new QuanenoRiffBytes(reader, chunk)).Bytes;
                                break;
                            case ChunkId.Midi_File_TimeBase:
                                TimeBase = (new QuanenoRiffTimeBase(reader, chunk)).TimeBase;
                                break;
                            case ChunkId.Midi_File_OutputChannel:
                                OutputChannel = (new QuanenoRiffOutputChannel(reader, chunk)).OutputChannel;
                                break;
                            case ChunkId.Midi_File_TempoMessage:
                                TempoMessage = (new QuanenoRiffBoolean(reader, chunk)).Value;
                                break;
                            case ChunkId.Midi_File_InstrumentMessage:
                                InstrumentMessage = (new QuanenoRiffBoolean(reader, chunk)).Value;
                                break;
                            case ChunkId.Midi_File_AdSmooth:
                                AdSmooth = (new QuanenoRiffBoolean(reader, chunk)).Value;
                                break;

                        }
                    }
                }

                // Restored only on success; on failure the exception leaves the reader wherever
                // parsing stopped.
                reader.BaseStream.Position = position;

            }
            catch
            {
                // Any failure inside, including an unreadable sub-chunk, becomes the shared
                // FormatException.
                throw ErrorMessageException;
            }
            finally
            {
                // data element null check
                if (new object[] { FileName, Datas, }.Any((obj) => obj == null))
                {
                    // This check runs even after successful parsing, so an entry lacking either a
                    // file name chunk or a data chunk is rejected.
                    throw ErrorMessageException;
                }
            }
        }


        /// <summary>
        /// 変数の初期化を行います。
        /// </summary>
        private void Initialization()
        {
            // Defaults are the MS1024 time base, output channel 4, and all three flags on.
            TimeBase = TimeBase.MS1024;
            OutputChannel = 4;
            TempoMessage = true;
            InstrumentMessage = true;
            AdSmooth = true;
        }

        /// <summary>
        /// RIFF形式でシリアライズします。
        /// </summary>
        public override long Serialize(RiffFileWriter writer)
        {
            // Writes seven chunks in a fixed order and returns the sum of the byte counts the
            // writer reports. OutputChannel is cast to a byte, so for example 260 is written as 4.
            return 0
                + writer.WriteChunkBy(ChunkId.FileName.GetDescription(), new QuanenoRiffFileText(FileName))
                + writer.WriteChunkBy(ChunkId.Data.GetDescription(), new QuanenoRiffBytes(Datas))
                + writer.WriteChunkBy(ChunkId.Midi_File_TimeBase.GetDescription(), new QuanenoRiffTimeBase(TimeBase))
                + writer.WriteChunkBy(ChunkId.Midi_File_OutputChannel.GetDescription(), new QuanenoRiffOutputChannel((byte)OutputChannel))
                + writer.WriteChunkBy(ChunkId.Midi_File_TempoMessage.GetDescription(), new QuanenoRiffBoolean(TempoMessage))
                + writer.WriteChunkBy(ChunkId.Midi_File_InstrumentMessage.GetDescription(), new QuanenoRiffBoolean(InstrumentMessage))
                + writer.WriteChunkBy(ChunkId.Midi_File_AdSmooth.GetDescription(), new QuanenoRiffBoolean(AdSmooth));
        }

        #endregion

        #region QuanenoRiff

        /// <summary>
        /// output channel
        /// </summary>
        private class QuanenoRiffOutputChannel : IRiffFormatSerializable
        {
            /// <summary>
            /// constructor
            /// </summary>
            /// <param name="outputChannel"></param>
            public QuanenoRiffOutputChannel(byte outputChannel)
            {
                OutputChannel = outputChannel;
            }

            /// <summary>
            /// constructor
            /// </summary>
            /// <param name="reader"></param>
            /// <param name="chunk"></param>
            public QuanenoRiffOutputChannel(BinaryReader reader, RiffChunk chunk)
            {
                // Reads a single byte at the chunk start and does not restore the reader's
                // position.
                reader.BaseStream.Position = chunk.StreamPosition;

                OutputChannel = reader.ReadByte();

                chunk.EndChunk = true;
            }

            /// <summary>
            /// Output Channel
            /// </summary>
            internal byte OutputChannel
            {
                get;
                private set;
            }

            /// <summary>
            /// serialize
            /// </summary>
            /// <param name="writer"></param>
            /// <returns></returns>
            public long Serialize(RiffFileWriter writer)
            {
                return writer.WriteValue8(OutputChannel);
            }

            public override string ToString()
            {
                return string.Format("OutputChannel : {0}", OutputChannel);
            }
        }

        /// <summary>
        /// Midi Time Base
        /// </summary>
        private class QuanenoRiffTimeBase : IRiffFormatSerializable
        {
            /// <summary>
            /// constructor
            /// </summary>
            /// <param name="timeBase"></param>
            public QuanenoRiffTimeBase(TimeBase timeBase)
            {
                TimeBase = timeBase;
            }

            /// <summary>
            /// constructor
            /// </summary>
            /// <param name="reader"></param>
            /// <param name="chunk"></param>
            /// <returns></returns>
            public QuanenoRiffTimeBase(BinaryReader reader, RiffChunk chunk)
            {
                reader.BaseStream.Position = chunk.StreamPosition;

                // The stored byte is translated through Convert, so only the three known bases
                // survive a read.
                TimeBase = Convert(reader.ReadByte());

                chunk.EndChunk = true;
            }

            /// <summary>
            /// Time Base
            /// </summary>
            internal TimeBase TimeBase
            {
                get;
                private set;
            }

            /// <summary>
            /// serialize
            /// </summary>
            /// <param name="writer"></param>
            /// <returns></returns>
            public long Serialize(RiffFileWriter writer)
            {
                return writer.WriteValue8(Convert(TimeBase));
            }

            /// <summary>
            /// convert
            /// </summary>
            /// <param name="value"></param>
            /// <returns></returns>
            private TimeBase Convert(byte value)
            {
                // Byte 1 maps to MS2048 and 2 to MS4096; 0 and any other byte, such as 7, fall
                // back to MS1024. An unknown byte therefore becomes 0 if it is written back.
                switch (value)
                {
                    default:
                        return TimeBase.MS1024;
                    case 1:
                        return TimeBase.MS2048;
                    case 2:
                        return TimeBase.MS4096;
                }
            }

            /// <summary>
            /// convert
            /// </summary>
            /// <param name="timeBase"></param>
            /// <returns></returns>
            private byte Convert(TimeBase timeBase)
            {
                // Inverse of the byte mapping: MS2048 gives 1, MS4096 gives 2, and every other
                // value gives 0, so the three known bases round-trip unchanged.
                switch (timeBase)
                {
                    default:
                        return 0;
                    case TimeBase.MS2048:
                        return 1;
                    case TimeBase.MS4096:
                        return 2;
                }
            }

            public override string ToString()
            {
                return "time base: " + TimeBase.GetDescription();
            }
        }

        /// <summary>
        /// 真偽値
        /// </summary>
        private class QuanenoRiffBoolean : IRiffFormatSerializable
        {
            public QuanenoRiffBoolean(bool value)
            {
                Value = value;
            }

            /// <summary>
            /// constructor
            /// </summary>
            /// <param name="reader"></param>
            /// <param name="chunk"></param>
            /// <returns></returns>
            public QuanenoRiffBoolean(BinaryReader reader, RiffChunk chunk)
            {
                reader.BaseStream.Position = chunk.StreamPosition;

                // Any non-zero byte reads as true; only 0 reads as false.
                Value = reader.ReadByte() == 0 ? false : true;

                chunk.EndChunk = true;
            }

            /// <summary>
            /// 値
            /// </summary>
            internal bool Value
            {
                get;
                private set;
            }

            /// <summary>
            /// serialize
            /// </summary>
            /// <param name="writer"></param>
            /// <returns></returns>
            public long Serialize(RiffFileWriter writer)
            {
                return writer.WriteValue8(Value);
            }

            public override string ToString()
            {
                return string.Format("boolean value: {0}", Value);
            }
        }
        #endregion
    }

    /// <summary>
    /// Midiファイルクラスです。
    /// </summary>
    internal class QuanenoRiffMd2MidiFile
    {
        #region enum

        /// <summary>
        /// チャンク名列挙子
        /// </summary>
        private enum ChunkId
        {
            /// <summary>
            /// ファイル名
            /// </summary>
            [Description("name")]
            Midi_File_Name,

            /// <summary>
            /// ファイルポジション
            /// </summary>
            [Description("pos ")]
            Midi_File_Position,

            /// <summary>
            /// タイムベース
            /// </summary>
            [Description("tbse")]
            Midi_File_TimeBase,

            /// <summary>
            /// 出力チャンネル
            /// </summary>
            [Description("ochl")]
            Midi_File_OutputChannel,

            /// <summary>
            /// テンポメッセージ
            /// </summary>
            [Description("tpmg")]
            Midi_File_EnableTempoMessage,

            /// <summary>
            /// インストルメントメッセージ
            /// </summary>
            [Description("inmg")]
            Midi_File_EnableInstrumentMessage,

            /// <summary>
            /// Outputρ
            /// </summary>
            [Description("ads ")]
            Midi_File_EnableAdSmooth,
        }
        #endregion

        #region プロパティ

        /// <summary>
        /// Md2MidiDataを取得、設定します。
        /// </summary>
        internal Md2MidiData Md2MidiData
        {
            get;
            private set;
        }
        #endregion

        #region エラーメッセージ

        /// <summary>
        /// 状態異常時のメッセージを返します。
        /// </summary>
        private readonly FormatException ErrorMessageException = new FormatException("not a md2 midi file format.");

        #endregion

        #region コンストラクタ
        /// <summary>
        /// Builds one entry from a per-file chunk whose sub-chunks hold Int32 values, unlike the
        /// single-byte chunks that Md2MidiData serializes. The entry's bytes are not in this chunk
        /// but in the shared data chunk.
        /// </summary>
        internal QuanenoRiffMd2MidiFile(BinaryReader reader, RiffChunk midiFileChunk, RiffChunk midiDataChunk)
        {
            // Created before the try, so the finally check always sees a non-null entry.
            Initialization();

            try
            {
                long position = reader.BaseStream.Position;

                reader.BaseStream.Position = midiFileChunk.StreamPosition;

                // Chunk Collection
                midiFileChunk.Chunks
                    = new RiffChunkCollection(RiffFileManager.ReadChunks(reader, midiFileChunk.StreamPosition + midiFileChunk.Length));

                foreach (ChunkId cid in Enum.GetValues(typeof(ChunkId)))
                {
                    RiffChunk chunk;

                    if (midiFileChunk.Chunks.TryGetChunk(cid.GetDescription(), out chunk))
                    {
                        switch (cid)
                        {
                            case ChunkId.Midi_File_Name:
                                reader.BaseStream.Position = chunk.StreamPosition;
                                // Reads chunk.Length characters under the reader's encoding; this
                                // matches the chunk's byte length only for single-byte text.
                                Md2MidiData.FileName = new string(reader.ReadChars(chunk.Length));
                                chunk.EndChunk = true;
                                break;
                            case ChunkId.Midi_File_Position:
                                reader.BaseStream.Position = chunk.StreamPosition;
                                // The position chunk holds two Int32 values: an offset from the
                                // start of the data chunk and a byte count. For example, offset 16
                                // and length 100, with the data chunk at stream position 2000,
                                // copy bytes 2016 through 2115.
                                long position1 = reader.ReadInt32();
                                int length = reader.ReadInt32();
                                reader.BaseStream.Position = midiDataChunk.StreamPosition + position1;
                                Md2MidiData.Datas = new byte[length];
                                reader.Read(Md2MidiData.Datas, 0, Md2MidiData.Datas.Length);
                                chunk.EndChunk = true;
                                break;
                            case ChunkId.Midi_File_TimeBase:
                                reader.BaseStream.Position = chunk.StreamPosition;
                                // Unlike Md2MidiData's own chunk, the time base here is a full
                                // Int32.
                                Md2MidiData.TimeBase = TimeBaseConvert(reader.ReadInt32());
                                chunk.EndChunk = true;
                                break;
                            case ChunkId.Midi_File_OutputChannel:
                                reader.BaseStream.Position = chunk.StreamPosition;
                                Md2MidiData.OutputChannel = reader.ReadInt32();
                                chunk.EndChunk = true;
                                break;
                            case ChunkId.Midi_File_EnableTempoMessage:
                                reader.BaseStream.Position = chunk.StreamPosition;
                                // Only strictly positive values enable a flag; 0 and negative
                                // values disable it.
                                Md2MidiData.TempoMessage = (reader.ReadInt32() > 0 ? true : false);
                                chunk.EndChunk = true;
                                break;
                            case ChunkId.Midi_File_EnableInstrumentMessage:
                                reader.BaseStream.Position = chunk.StreamPosition;
                                Md2MidiData.InstrumentMessage = (reader.ReadInt32() > 0 ? true : false);
                                chunk.EndChunk = true;
                                break;
                            case ChunkId.Midi_File_EnableAdSmooth:
                                reader.BaseStream.Position = chunk.StreamPosition;
                                Md2MidiData.AdSmooth = (reader.ReadInt32() > 0 ? true : false);
                                chunk.EndChunk = true;
                                break;
                        }
                    }
                }

                // The outer chunk is flagged only after all of its sub-chunks have been handled.
                midiFileChunk.EndChunk = true;

                reader.BaseStream.Position = position;
            }
            catch
            {
                throw ErrorMessageException;
            }
            finally
            {
                if (new object[] { Md2MidiData }.Any((obj) => obj == null))
                {
                    throw ErrorMessageException;
                }

                // An entry without a name chunk, or with an empty name, is rejected even when
                // parsing succeeded. An entry without a position chunk keeps null Datas and is not
                // rejected here.
                if (string.IsNullOrEmpty(Md2MidiData.FileName))
                {
                    throw ErrorMessageException;
                }
            }
        }

        /// <summary>
        /// TimeBase
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private TimeBase TimeBaseConvert(int value)
        {
            // Unknown values such as 5 fall back to MS1024, the same result as 0.
            switch(value)
            {
                case 0:
                    return TimeBase.MS1024;
                case 1:
                    return TimeBase.MS2048;
                case 2:
                    return TimeBase.MS4096;
                default:
                    return TimeBase.MS1024;
            }
        }


        /// <summary>
        /// 変数の初期化を行います。
        /// </summary>
        private void Initialization()
        {
            Md2MidiData = new Md2MidiData();
        }
        #endregion
    }

    /// <summary>
    /// Midiファイルクラスです。
    /// </summary>
    internal class QuanenoRiffMd2MidiFiles
    {
        #region プロパティ

        /// <summary>
        /// MidiDataを取得、設定します。
        /// </summary>
        internal List<Md2MidiData> MidiDatas
        {
            get;
            private set;
        }

        #endregion

        #region エラーメッセージ

        /// <summary>
        /// 状態異常時のメッセージを返します。
        /// </summary>
        private readonly FormatException ErrorMessageException = new FormatException("not a md2 midis file format.");

        #endregion

        #region コンストラクタ
        /// <summary>
        /// Every sub-chunk of the MIDI header is treated as one entry, in file order, whatever its
        /// id. All entries read their bytes from the same data chunk.
        /// </summary>
        internal QuanenoRiffMd2MidiFiles(BinaryReader reader, RiffChunk midiFilesChunk, RiffChunk dataChunk)
        {
            Initialization();

            try
            {
                long position = reader.BaseStream.Position;

                reader.BaseStream.Position = midiFilesChunk.StreamPosition;

                // Chunk Collection
                midiFilesChunk.Chunks
                    = new RiffChunkCollection(RiffFileManager.ReadChunks(reader, midiFilesChunk.StreamPosition + midiFilesChunk.Length));

                foreach (RiffChunk chunk in midiFilesChunk.Chunks)
                {
                    // Any entry that fails to parse fails the whole list, since its exception
                    // becomes this class's FormatException.
                    MidiDatas.Add((new QuanenoRiffMd2MidiFile(reader, chunk, dataChunk)).Md2MidiData);
                }

                midiFilesChunk.EndChunk = true;

                // Restores the caller's position so that Init's chunk loop can continue.
                reader.BaseStream.Position = position;
            }
            catch
            {
                throw ErrorMessageException;
            }
            finally
            {
                if (new object[] { MidiDatas }.Any((obj) => obj == null))
                {
                    throw ErrorMessageException;
                }
            }
        }
        /// <summary>
        /// 変数の初期化を行います。
        /// </summary>
        private void Initialization()
        {
            MidiDatas = new List<Md2MidiData>();
        }
        #endregion
    }
}
