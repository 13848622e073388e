/*
 * Holds one named binary entry of a RIFF container and converts it to and from two sub-chunks,
 * "fnam" for the name and "data" for the bytes. The reading constructor parses the sub-chunks
 * inside a given chunk, picks out those two by their four-character ids and then puts the stream
 * back where it was. Serialize writes the same two chunks in the same order. An instance built
 * without a reader starts with an empty name, empty bytes and an unknown type, and FileType is
 * left for the owning reader or writer to set.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using Quaneno.Core;
using Quaneno.Util;

namespace Quaneno.QFile
{
    public abstract class AbstractFileData : IRiffFormatSerializable
    {
        #region - property -

        public string FileName { get; internal set; }
        public byte[] Datas { get; internal set; }
        public FileType FileType { get; internal set; }

        #endregion

        /// <summary>
        /// Shared by both failure paths of the reading constructor, so every parse error surfaces
        /// as this one FormatException instance.
        /// </summary>
        private readonly FormatException ErrorMessageException = new FormatException("not a file data format.");

        #region - constructor -

        protected AbstractFileData()
        {
            Initialization();
        }

        /// <summary>
        /// Reads the sub-chunks stored between infoChunk.StreamPosition and StreamPosition + Length
        /// and caches them in infoChunk.Chunks. On success it restores the reader's position, so
        /// the caller's own walk over chunks is not disturbed.
        /// </summary>
        internal AbstractFileData(BinaryReader reader, RiffChunk infoChunk)
            : this()
        {
            try
            {
                var position = reader.BaseStream.Position;

                reader.BaseStream.Position = infoChunk.StreamPosition;
                infoChunk.Chunks = new RiffChunkCollection(RiffFileManager.ReadChunks(reader,
                    infoChunk.StreamPosition + infoChunk.Length));

                // Ids are tried in enum order. Only fnam and data are consumed here, and an id
                // with no matching sub-chunk leaves its property at the default from
                // Initialization.
                foreach (ChunkId chunkid in Enum.GetValues(typeof(ChunkId)))
                {
                    if (infoChunk.Chunks.TryGetChunk(EnumEx.GetDescription(chunkid), out var chunk))
                    {
                        switch (chunkid)
                        {
                            case ChunkId.FileName:
                                FileName = new QuanenoRiffFileText(reader, chunk).Text;
                                break;
                            case ChunkId.Data:
                                Datas = new QuanenoRiffBytes(reader, chunk).Bytes;
                                break;
                        }
                    }
                }

                reader.BaseStream.Position = position;
            }
            catch
            {
                // Any failure while reading becomes the generic format error, and the stream
                // position is not restored on this path.
                throw ErrorMessageException;
            }
            finally
            {
                // Runs after success and failure alike, so a null name or byte array is reported
                // as a format error even when nothing threw.
                if (new object[] { FileName, Datas }.Any(obj => obj == null))
                {
                    throw ErrorMessageException;
                }
            }
        }

        #endregion

        #region - methods -

        public void ChangeData(string filePath)
        {
            ChangeData(Datas = System.IO.File.ReadAllBytes(filePath));
        }

        public void ChangeData(byte[] data)
        {
            Datas = data;
        }

        private void Initialization()
        {
            FileName = string.Empty;
            Datas = new byte[0];
            FileType = FileType.Unknown;
        }

        /// <summary>
        /// Returns the sum of the counts reported by the writer for both chunks. The method is
        /// virtual, so a derived entry can append more chunks.
        /// </summary>
        public virtual long Serialize(RiffFileWriter writer)
        {
            var datasCount = 0L;

            datasCount += writer.WriteChunkBy(EnumEx.GetDescription(ChunkId.FileName),
                new QuanenoRiffFileText(FileName));
            datasCount += writer.WriteChunkBy(EnumEx.GetDescription(ChunkId.Data), new QuanenoRiffBytes(Datas));

            return datasCount;
        }

        #endregion

        #region - enumerate -

        /// <summary>
        /// The Description strings are the on-disk chunk ids, four characters each, so "ads " keeps
        /// its trailing space.
        /// </summary>
        internal enum ChunkId
        {
            [Description("fnam")] FileName = 0,
            [Description("data")] Data = 1,

            [Description("tbse")] Midi_File_TimeBase = 2,
            [Description("ochl")] Midi_File_OutputChannel = 3,
            [Description("tpmg")] Midi_File_TempoMessage = 4,
            [Description("inmg")] Midi_File_InstrumentMessage = 5,
            [Description("ads ")] Midi_File_AdSmooth = 6
        }

        #endregion
    }

    #region - class -

    /* Chunk List
	 * fnam - String
	 * data - Binary
     */

    #endregion
}
