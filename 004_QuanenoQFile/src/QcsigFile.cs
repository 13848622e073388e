/*
 * Reads and writes qcsig data: a RIFF info chunk plus a data chunk holding a list of timed colour
 * nodes. QcsigFileReader scans the chunks collected by its base and parses the info chunk first.
 * It then hands the data chunk to QcsigNodes, which seeks there, reads a 64-bit count and that
 * many QcsigNode records, and restores the stream position. QcsigFileWriter holds the nodes in
 * memory and writes nothing until Dispose. Dispose emits the info chunk as "xinf" and the nodes as
 * "xdat", ids the reader also accepts. Each node reads and writes a fixed 15-byte record.
 */
using Quaneno.Core;
using Quaneno.Util;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;

namespace Quaneno.QFile
{
    /// <summary>
    /// QcsigFileReader
    /// </summary>
    public class QcsigFileReader : QuanenoRiffFileReader
    {
        #region property
        /// <summary>
        /// FileInfo
        /// </summary>
        public QcsigFileInfo FileInfo { get; private set; }

        /// <summary>
        /// Nodes
        /// </summary>
        public List<QcsigNode> Nodes { get; set; }

        /// <summary>
        /// ErrorMessageException
        /// </summary>
        private readonly FormatException ErrorMessageException = new(@"not a qcsig file format.");
        #endregion

        #region initialization
        /// <summary>
        /// QcsigFileReader
        /// </summary>
        /// <param name="fileName">fileName</param>
        public QcsigFileReader(string fileName) : base(fileName)
        {
        }

        /// <summary>
        /// QcsigFileReader
        /// </summary>
        /// <param name="inStream">inStream</param>
        public QcsigFileReader(Stream inStream) : base(inStream, true)
        {
        }
        #endregion

        #region method
        /// <summary>
        /// init
        /// </summary>
        protected override void Init()
        {
            // As in the pic reader, only the enum id is tested, so every chunk under an info id is
            // parsed and the last one wins; " inf" is checked after "xinf".
            foreach (ChunkId chunkid in Enum.GetValues(typeof(ChunkId)))
                if (Chunks.TryGetChunks(chunkid.GetDescription(), out List<RiffChunk> chunks))
                    foreach (RiffChunk chunk in chunks.Where(chunk => new ChunkId[] { ChunkId.Info, ChunkId.Info_Encrypt }.Any(id => id == chunkid)))
                        FileInfo = new QcsigFileInfo(BinaryReader, chunk);
            // The info chunk is required before the data chunk is looked at.
            if (FileInfo == null)
                throw ErrorMessageException;
            // An "xdat" chunk, checked after " dat", supplies the final nodes when both exist.
            foreach (ChunkId chunkid in Enum.GetValues(typeof(ChunkId)))
                if (Chunks.TryGetChunks(chunkid.GetDescription(), out List<RiffChunk> chunks))
                    foreach (RiffChunk chunk in chunks.Where(chunk => new ChunkId[] { ChunkId.Data, ChunkId.Data_Encrypt }.Any(id => id == chunkid)))
                        Nodes = new QcsigNodes(BinaryReader, chunk).Nodes;
            // A missing data chunk leaves Nodes null and fails the read.
            if (new object[] { Nodes, FileInfo }.Any(obj => obj == null))
                throw ErrorMessageException;
        }
        #endregion

        #region enum
        /// <summary>
        /// chunkId
        /// </summary>
        private enum ChunkId
        {
            /// <summary>
            /// Data
            /// </summary>
            [System.ComponentModel.Description(@" dat")]
            Data,

            /// <summary>
            /// Data_Encrypt
            /// </summary>
            [System.ComponentModel.Description(@"xdat")]
            Data_Encrypt,

            /// <summary>
            /// Info_Encrypt
            /// </summary>
            [System.ComponentModel.Description(@"xinf")]
            Info_Encrypt,

            /// <summary>
            /// Info
            /// </summary>
            [System.ComponentModel.Description(@" inf")]
            Info
        }
        #endregion
    }

    /// <summary>
    /// QcsigFileWriter
    /// </summary>
    public sealed class QcsigFileWriter : QuanenoRiffFileWriter
    {
        #region property
        /// <summary>
        /// FileInfo
        /// </summary>
        public QcsigFileInfo FileInfo { get; private set; }

        /// <summary>
        /// Nodes
        /// </summary>
        public List<QcsigNode> Nodes { get; set; }

        /// <summary>
        /// info
        /// </summary>
        private static readonly QuanenoRiffFileInfo _info = new QuanenoRiffFileInfo(new QuanenoRiffFileInfo.QuanenoRiffFileType(FileType.Qcsig), true, 1, 1, null, null);
        #endregion

        #region initialization
        /// <summary>
        /// QcsigFileWriter
        /// </summary>
        /// <param name="outStream">outStream</param>
        /// <param name="nodes">nodes</param>
        public QcsigFileWriter(Stream outStream, List<QcsigNode> nodes) :
            base(outStream, _info)
        {
            // If setup throws, the writer is closed and the exception is not passed on.
            try
            {
                Initialization();
                // Replaces the empty list from Initialization with the caller's list. The
                // reference is kept, so changes the caller makes to that list before Dispose are
                // what get written.
                Nodes = nodes;
            }
            catch
            {
                Close();
            }
        }

        /// <summary>
        /// Initialization
        /// </summary>
        private void Initialization()
        {
            // FileInfo is a fresh default instance, and nothing in this class sets it afterwards.
            FileInfo = new QcsigFileInfo();
            Nodes = new();
        }
        #endregion

        #region method
        /// <summary>
        /// Dispose
        /// </summary>
        public override void Dispose()
        {
            // All output happens here, info first and then data, so a writer that is never
            // disposed writes neither chunk.
            try
            {
                // Written under "xinf", which QcsigFileReader accepts as an info chunk.
                WriteChunkBy(@"xinf", FileInfo);
                WriteDataChunk(new QcsigNodes() { Nodes = Nodes });
            }
            catch (FormatException exception)
            {
                // Format errors keep their message but are rethrown as a new exception.
                throw new FormatException(exception.Message);
            }
            catch
            {
                // Any other failure while writing is reported with a generic qcsig format message.
                throw new FormatException(@"not a Quaneno qcsig file format.");
            }
            finally
            {
                // The base writer is disposed even when writing a chunk failed.
                base.Dispose();
            }
        }

        /// <summary>
        /// WriteDataChunck
        /// </summary>
        /// <param name="nodes">IRiffFormatSerializable</param>
        private void WriteDataChunk(IRiffFormatSerializable nodes)
        {
            // Node data always goes to an "xdat" chunk.
            WriteChunkBy(@"xdat", nodes);
        }
        #endregion
    }

    /// <summary>
    /// QcsigNodes
    /// </summary>
    public class QcsigNodes : IRiffFormatSerializable
    {
        #region property
        /// <summary>
        /// Nodes
        /// </summary>
        public List<QcsigNode> Nodes { get; set; }

        /// <summary>
        /// ErrorMessageException
        /// </summary>
        private readonly FormatException ErrorMessageException = new(@"not a qcsig nodes format.");
        #endregion

        #region initialization
        /// <summary>
        /// QcsigNodes
        /// </summary>
        public QcsigNodes()
        {
            // Empty list by default, so Serialize on a new instance writes a count of zero.
            Initialization();
        }

        /// <summary>
        /// QcsigNodes
        /// </summary>
        /// <param name="reader">reader</param>
        /// <param name="infoChunk">infoChunk</param>
        internal QcsigNodes(BinaryReader reader, RiffChunk infoChunk) : this()
        {
            try
            {
                // Saves the caller's position so it can be restored after the chunk body is read.
                long position = reader.BaseStream.Position;
                reader.BaseStream.Position = infoChunk.StreamPosition;
                // Layout is a 64-bit count followed by that many node records; a zero or negative
                // count reads none.
                long nodesCount = reader.ReadInt64();
                for (int i = 0; i < nodesCount; i++)
                    this.Nodes.Add(new QcsigNode(reader));
                // EndChunk is set only after every node has parsed.
                infoChunk.EndChunk = true;
                // Position is restored only on success; the catch rethrows without seeking back.
                reader.BaseStream.Position = position;
            }
            catch
            {
                // Every read error collapses into this single format exception.
                throw ErrorMessageException;
            }
            finally
            {
                if (new object[] { Nodes }.Any(obj => obj == null))
                    throw ErrorMessageException;
            }
        }

        /// <summary>
        /// Initialization
        /// </summary>
        private void Initialization()
        {
            Nodes = new();
        }
        #endregion

        #region method
        /// <summary>
        /// Serialize
        /// </summary>
        /// <param name="writer">writer</param>
        /// <returns>serialize size</returns>
        public long Serialize(RiffFileWriter writer)
        {
            long size = 0;

            // The count is written as 64 bits to match ReadInt64 in the reading constructor. The
            // returned size sums what the writer reports for each write.
            size += writer.WriteValue64(Nodes.Count);
            size += this.Nodes.Sum(node => { return writer.WriteBy(node); });

            return size;
        }
        #endregion
    }

    /// <summary>
    /// QcsigNode
    /// </summary>
    public class QcsigNode : IRiffFormatSerializable
    {
        #region property
        /// <summary>
        /// Sample
        /// </summary>
        public long Sample { get; set; }

        /// <summary>
        /// GradualChange
        /// </summary>
        public bool GradualChange { get; set; }

        /// <summary>
        /// RGB
        /// </summary>
        public Color RGB { get; set; }

        /// <summary>
        /// HSL
        /// </summary>
        public Color HSL { get; set; }

        /// <summary>
        /// ErrorMessageException
        /// </summary>
        private readonly FormatException ErrorMessageException = new(@"not a qcsig node format.");
        #endregion

        #region initialization
        /// <summary>
        /// QcsigNode
        /// </summary>
        public QcsigNode()
        {
            // A new node has Sample 0, no gradual change, and the colours set in Initialization.
            Initialization();
        }

        /// <summary>
        /// QcsigNode
        /// </summary>
        /// <param name="reader">reader</param>
        internal QcsigNode(BinaryReader reader) : this()
        {
            try
            {
                // Record layout is a 64-bit Sample, one flag byte, three RGB bytes and three HSL
                // bytes, 15 bytes in all.
                Sample = reader.ReadInt64();
                // Any non-zero byte counts as true.
                GradualChange = reader.ReadByte() != 0;
                // C# evaluates arguments left to right, so the bytes are taken as red, green,
                // blue. FromArgb with three values sets alpha to 255, and alpha is never stored.
                RGB = Color.FromArgb(reader.ReadByte(), reader.ReadByte(), reader.ReadByte());
                // The three HSL bytes are kept in a Color's R, G and B slots, in the same order.
                HSL = Color.FromArgb(reader.ReadByte(), reader.ReadByte(), reader.ReadByte());
            }
            catch
            {
                // Any read failure, such as a record shorter than 15 bytes, becomes the node
                // FormatException.
                throw ErrorMessageException;
            }
            finally
            {
                if (new object[] { Sample, GradualChange, RGB, HSL }.Any(obj => obj == null))
                    throw ErrorMessageException;
            }
        }

        /// <summary>
        /// Initialization
        /// </summary>
        private void Initialization()
        {
            Sample = 0;
            GradualChange = false;
            RGB = Color.FromArgb(0, 0, 0);
            // The HSL default is held in the same R, G and B slots that the reader fills.
            HSL = Color.FromArgb(160, 0, 0);
        }
        #endregion

        #region method
        /// <summary>
        /// Serialize
        /// </summary>
        /// <param name="writer">writer</param>
        /// <returns>serialize size</returns>
        public long Serialize(RiffFileWriter writer)
        {
            long size = 0;

            // Field order matches the reading constructor, and only R, G and B of each Color are
            // written.
            size += writer.WriteValue64(Sample);
            size += writer.WriteValue8(GradualChange);
            size += writer.WriteValue8(RGB.R);
            size += writer.WriteValue8(RGB.G);
            size += writer.WriteValue8(RGB.B);
            size += writer.WriteValue8(HSL.R);
            size += writer.WriteValue8(HSL.G);
            size += writer.WriteValue8(HSL.B);

            return size;
        }
        #endregion
    }
}
