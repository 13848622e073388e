/*
 * Parses picture-node data in two layouts into the same PicFileInfo and PicNode objects.
 * PicFileReader relies on its RIFF base to collect chunks. Its Init has PicFileInfo read the info
 * chunk first, then PicNodes reads the data chunk. Each of these seeks to its chunk, reads it,
 * sets EndChunk and restores the stream position. PicNodes, PicNode and PicFileInfo write
 * themselves back through Serialize in the same field order they read. PicFilePastReader instead
 * loads a whole flat PICT file into memory, checks its size against the header, turns each
 * record's byte grid into coordinates, and fits a line through the samples to fill StartSample and
 * SampleLength.
 */
using Quaneno.Core;
using Quaneno.Core.Files;
using Quaneno.Util;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using Version = Quaneno.Core.Version;

namespace Quaneno.QFile
{
    /// <summary>
    /// PicFileReader
    /// </summary>
    public class PicFileReader : QuanenoRiffFileReader
    {
        #region property
        /// <summary>
        /// FileInfo
        /// </summary>
        public PicFileInfo FileInfo { get; private set; }

        /// <summary>
        /// Nodes
        /// </summary>
        public List<PicNode> Nodes { get; set; }

        /// <summary>
        /// ErrorMessageException
        /// </summary>
        private readonly FormatException ErrorMessageException = new(@"not a pic file format.");
        #endregion

        #region initialization
        /// <summary>
        /// PicFileReader
        /// </summary>
        /// <param name="fileName">fileName</param>
        public PicFileReader(string fileName) : base(fileName)
        {
        }

        /// <summary>
        /// PicFileReader
        /// </summary>
        /// <param name="inStream">inStream</param>
        public PicFileReader(Stream inStream) : base(inStream, true)
        {
        }
        #endregion

        #region method
        /// <summary>
        /// init
        /// </summary>
        protected override void Init()
        {
            // Walks every chunk id. The Where test looks only at the id, never at the chunk, so
            // for the two info ids every chunk found under that name is parsed and the last one
            // read wins. Enum order checks " inf" after "xinf", so a plain info chunk overrides an
            // encrypted one when both exist.
            foreach (ChunkId chunkid in Enum.GetValues(typeof(ChunkId)))
                if (Chunks.TryGetChunks(chunkid.GetDescription(), out List<RiffChunk> chunks))
                    foreach (RiffChunk chunk in chunks.Where(chunk => new ChunkId[] { ChunkId.Info, ChunkId.Info_Encrypt }.Any(id => id == chunkid)))
                        FileInfo = new PicFileInfo(BinaryReader, chunk);
            // Info must be read before nodes; a file without either info chunk is rejected here
            // before any data chunk is touched.
            if (FileInfo == null)
                throw ErrorMessageException;
            // Same scan for the data ids. Data_Encrypt follows Data in the enum, so an "xdat"
            // chunk replaces the nodes taken from " dat" when both are present.
            foreach (ChunkId chunkid in Enum.GetValues(typeof(ChunkId)))
                if (Chunks.TryGetChunks(chunkid.GetDescription(), out List<RiffChunk> chunks))
                    foreach (RiffChunk chunk in chunks.Where(chunk => new ChunkId[] { ChunkId.Data, ChunkId.Data_Encrypt }.Any(id => id == chunkid)))
                        Nodes = new PicNodes(BinaryReader, chunk).Nodes;
            // Nodes stays null when no data chunk exists, which rejects the file even when its
            // info chunk was valid.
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
    /// PicNodes
    /// </summary>
    public class PicNodes : IRiffFormatSerializable
    {
        #region property
        /// <summary>
        /// Nodes
        /// </summary>
        public List<PicNode> Nodes { get; set; }

        /// <summary>
        /// ErrorMessageException
        /// </summary>
        private readonly FormatException ErrorMessageException = new(@"not a pic nodes format.");
        #endregion

        #region initialization
        /// <summary>
        /// PicNodes
        /// </summary>
        public PicNodes()
        {
            // Starts with an empty list so the reading constructor can append to it, and a new
            // empty instance serializes as a count of zero.
            Initialization();
        }

        /// <summary>
        /// PicNodes
        /// </summary>
        /// <param name="reader">reader</param>
        /// <param name="infoChunk">infoChunk</param>
        internal PicNodes(BinaryReader reader, RiffChunk infoChunk) : this()
        {
            // Any read failure, such as running past the end of the stream, surfaces as the nodes
            // FormatException.
            try
            {
                // The caller's stream position is saved so it can be put back after the chunk body
                // is read.
                long position = reader.BaseStream.Position;
                reader.BaseStream.Position = infoChunk.StreamPosition;
                // Layout is a 64-bit node count followed by that many node records, the same order
                // Serialize writes.
                long nodesCount = reader.ReadInt64();
                // A count of zero or less reads no nodes and leaves the list empty.
                for (int i = 0; i < nodesCount; i++)
                    this.Nodes.Add(new PicNode(reader));
                // EndChunk is set only after every node has parsed.
                infoChunk.EndChunk = true;
                // The saved position is restored only on success; the catch below rethrows without
                // seeking back.
                reader.BaseStream.Position = position;
            }
            catch
            {
                // The original exception is replaced, so callers see only the nodes format
                // message.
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

            // Writes the count as 64 bits, then each node, mirroring the reading constructor; the
            // returned size is the sum of what the writer reports for every write.
            size += writer.WriteValue64(Nodes.Count);
            size += this.Nodes.Sum(node => { return writer.WriteBy(node); });

            return size;
        }
        #endregion
    }

    /// <summary>
    /// PicNode
    /// </summary>
    public class PicNode : IRiffFormatSerializable
    {
        #region property
        /// <summary>
        /// Sample
        /// </summary>
        public long Sample { get; set; }

        /// <summary>
        /// Coordinates
        /// </summary>
        public ObservableCollection<AnimatorCoordinate> Coordinates { get; set; }

        /// <summary>
        /// X
        /// </summary>
        public double X { get; internal set; }

        /// <summary>
        /// ErrorMessageException
        /// </summary>
        private readonly FormatException ErrorMessageException = new(@"not a pic node format.");
        #endregion

        #region initialization
        /// <summary>
        /// PicNode
        /// </summary>
        public PicNode()
        {
            // Sample starts at zero and Coordinates empty, so PicFilePastReader can add
            // coordinates to a fresh node straight away.
            Initialization();
        }

        /// <summary>
        /// PicNode
        /// </summary>
        /// <param name="reader">reader</param>
        internal PicNode(BinaryReader reader) : this()
        {
            // Any read error, including a short record, becomes the node FormatException.
            try
            {
                // Record layout is a 64-bit Sample, a 32-bit coordinate count, then the
                // coordinates, each parsed by AnimatorCoordinate. X is not part of this layout and
                // stays 0.
                Sample = reader.ReadInt64();
                int coordinatesCount = reader.ReadInt32();
                // A count of zero or less reads no coordinates.
                for (int i = 0; i < coordinatesCount; i++)
                    Coordinates.Add(new AnimatorCoordinate(reader));
            }
            catch
            {
                throw ErrorMessageException;
            }
            finally
            {
                if (new object[] { Sample, Coordinates }.Any(obj => obj == null))
                    throw ErrorMessageException;
            }
        }

        /// <summary>
        /// Initialization
        /// </summary>
        private void Initialization()
        {
            Sample = default;
            Coordinates = new();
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

            // Writes Sample, count and coordinates in the order the reading constructor expects; X
            // is not written.
            size += writer.WriteValue64(Sample);
            size += writer.WriteValue32(Coordinates.Count);
            foreach (var coordinate in this.Coordinates)
                size += writer.WriteBy(coordinate);

            return size;
        }
        #endregion
    }

    /// <summary>
    /// PicFileInfo
    /// </summary>
    public class PicFileInfo : IRiffFormatSerializable
    {
        #region property
        /// <summary>
        /// FormatVersion
        /// </summary>
        public Version FormatVersion { get; private set; } = new(0, 0, 0, 0);

        /// <summary>
        /// StartSample
        /// </summary>
        public int StartSample { get; set; }

        /// <summary>
        /// SampleLength
        /// </summary>
        public int SampleLength { get; set; }

        /// <summary>
        /// CommonCount
        /// </summary>
        public int CommonCount { get; set; }

        /// <summary>
        /// SegmentCount
        /// </summary>
        public int SegmentCount { get; set; }

        /// <summary>
        /// StartPin
        /// </summary>
        public int StartPin { get; set; }

        /// <summary>
        /// ErrorMessageException
        /// </summary>
        private readonly FormatException ErrorMessageException = new(@"not a pic file format.");

        /// <summary>
        /// Version
        /// </summary>
        private readonly Version Version = new(0, 0, 0, 0);
        #endregion

        #region initialization
        /// <summary>
        /// PicFileInfo
        /// </summary>
        public PicFileInfo()
        {
            // Defaults are a version built from the Version field, zero samples and counts, and
            // StartPin 1.
            Initialization();
        }

        /// <summary>
        /// PicFileInfo
        /// </summary>
        /// <param name="reader">reader</param>
        /// <param name="infoChunk">infoChunk</param>
        internal PicFileInfo(BinaryReader reader, RiffChunk infoChunk) : this()
        {
            try
            {
                // Saves the caller's position so it can be restored after the info chunk is read.
                long position = reader.BaseStream.Position;
                reader.BaseStream.Position = infoChunk.StreamPosition;
                {
                    #region version
                    // The file stores Minor before Major, and Serialize writes them in the same
                    // order.
                    FormatVersion.Minor = reader.ReadInt32();
                    FormatVersion.Major = reader.ReadInt32();
                    // Only the major number is compared with the Version field. A larger one
                    // raises a NeewVersion fault, a smaller one an OldVersion fault, and any minor
                    // number is accepted.
                    if (FormatVersion.Major > Version.Major)
                        throw new FaultException<FileFormatErrorCode>(FileFormatErrorCode.NeewVersion);
                    if (FormatVersion.Major < Version.Major)
                        throw new FaultException<FileFormatErrorCode>(FileFormatErrorCode.OldVersion);
                    #endregion

                    // Five 32-bit fields follow the version, in the order Serialize writes them.
                    StartSample = reader.ReadInt32();
                    SampleLength = reader.ReadInt32();
                    CommonCount = reader.ReadInt32();
                    SegmentCount = reader.ReadInt32();
                    StartPin = reader.ReadInt32();
                }
                infoChunk.EndChunk = true;
                // Position is restored only when the whole chunk parsed.
                reader.BaseStream.Position = position;
            }
            catch (FaultException<FileFormatErrorCode> faultException)
            {
                // Version faults are rethrown with their code instead of becoming the generic
                // FormatException. This catch must stay above the general one, or version errors
                // would be swallowed.
                throw new FaultException<FileFormatErrorCode>(faultException.Code);
            }
            catch
            {
                // Any other failure, such as a chunk too short for seven 32-bit values, becomes
                // the format exception.
                throw ErrorMessageException;
            }
            finally
            {
                if (new object[] { FormatVersion, StartSample, SampleLength, CommonCount, SegmentCount, StartPin }.Any(obj => obj == null))
                    throw ErrorMessageException;
            }
        }

        /// <summary>
        /// Initialization
        /// </summary>
        private void Initialization()
        {
            // FormatVersion is rebuilt from the Version field, so a default instance written out
            // carries that version.
            FormatVersion = new(Version.Major, Version.Minor, 0, 0);
            StartSample = 0;
            SampleLength = 0;
            CommonCount = 0;
            SegmentCount = 0;
            // StartPin defaults to 1, while the other counts start at 0.
            StartPin = 1;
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

            #region version
            // Seven 32-bit values in total: minor, major, then the five fields, matching the
            // reading constructor.
            size += writer.WriteValue32(FormatVersion.Minor);
            size += writer.WriteValue32(FormatVersion.Major);
            #endregion

            size += writer.WriteValue32(StartSample);
            size += writer.WriteValue32(SampleLength);
            size += writer.WriteValue32(CommonCount);
            size += writer.WriteValue32(SegmentCount);
            size += writer.WriteValue32(StartPin);

            return size;
        }
        #endregion
    }

    /// <summary>
    /// PicFilePastReader
    /// </summary>
    public class PicFilePastReader : IDisposable
    {
        #region property
        /// <summary>
        /// BinaryReader
        /// </summary>
        private BinaryReader _binaryReader;

        /// <summary>
        /// Stream
        /// </summary>
        private readonly Stream _stream;

        /// <summary>
        /// FileInfo
        /// </summary>
        public PicFileInfo FileInfo { get; }

        /// <summary>
        /// Nodes
        /// </summary>
        public List<PicNode> Nodes { get; }

        /// <summary>
        /// FilePath
        /// </summary>
        public string FilePath { get; private set; }

        /// <summary>
        /// FileSize
        /// </summary>
        internal long FileSize { get; }

        /// <summary>
        /// ErrorMessageException
        /// </summary>
        private readonly FormatException ErrorMessageException = new(@"not a past pic file format.");
        #endregion

        #region initialization
        /// <summary>
        /// PicFilePastReader
        /// </summary>
        /// <param name="fileName">fileName</param>
        public PicFilePastReader(string fileName) : this(File.OpenRead(fileName))
        {
        }

        /// <summary>
        /// PicFilePastReader
        /// </summary>
        /// <param name="inStream">inStream</param>
        private PicFilePastReader(Stream inStream)
        {
            // The source stream is kept only so Dispose can close it; all parsing reads the
            // in-memory copy.
            this._stream = inStream;

            // Reads from the start regardless of where the caller left the stream.
            inStream.Position = 0;
            // FilePath is only known for file streams; otherwise it stays null.
            if (inStream is FileStream fileStream)
                this.FilePath = fileStream.Name;
            this.FileSize = inStream.Length;
            {
                // The whole stream is copied into memory with a single Read of its full length,
                // cast to int.
                MemoryStream cacheStream = new();
                {
                    long length = inStream.Length;
                    byte[] dataBy = new byte[length];
                    inStream.Read(dataBy, 0, (int)length);
                    cacheStream.Write(dataBy, 0, (int)length);
                }
                cacheStream.Position = 0;
                // Every later read goes through this reader over the copy.
                this._binaryReader = new BinaryReader(cacheStream);
            }

            #region vaild
            // The header is 10 bytes: a 4-byte tag, then three 16-bit values (CommonCount,
            // SegmentCount, record count). Anything shorter is rejected.
            if (this.FileSize < 10)
                throw this.ErrorMessageException;

            // The first four bytes must equal the FOURCC code of "PICT".
            if (this._binaryReader.ReadInt32() != RiffFormatInterop.mmioStringToFOURCC(@"PICT", 0))
                throw this.ErrorMessageException;
            #endregion

            // The initializer runs after PicFileInfo's defaults, so StartPin stays 1 and the
            // version stays default; only the two grid sizes come from the header.
            this.FileInfo = new()
            {
                CommonCount = this._binaryReader.ReadUInt16(),
                SegmentCount = this._binaryReader.ReadUInt16()
            };

            // Number of records that follow the header.
            ushort cycleCount = this._binaryReader.ReadUInt16();
            // Each record is a 16-bit X, a 32-bit Sample and one byte per grid cell. Example:
            // CommonCount 2 and SegmentCount 3 give 6 + 2 + 4 = 12 bytes per record. The added 6
            // also keeps the divisor above zero.
            int byteLength = this.FileInfo.CommonCount * this.FileInfo.SegmentCount + 2 + 4;

            #region vaild
            // The body after the header must be a whole number of records. Continuing the example,
            // a 70-byte file leaves 60 bytes, which is 5 records.
            if ((this.FileSize - 10) % byteLength != 0)
                throw this.ErrorMessageException;

            // That record count must also equal the header's count, 5 in the example.
            if ((this.FileSize - 10) / byteLength != cycleCount)
                throw this.ErrorMessageException;
            #endregion

            this.Nodes = new();
            for (int i = 0; i < cycleCount; i++)
            {
                // Initializer members are read in order, so X is read before Sample, matching the
                // record layout.
                this.Nodes.Add(new PicNode() { X = this._binaryReader.ReadUInt16(), Sample = this._binaryReader.ReadUInt32() });
                // Cells are stored row by row, with the segment index k changing fastest. Each
                // non-zero byte adds coordinate (j, k), and zero bytes add nothing.
                for (int j = 0; j < this.FileInfo.CommonCount; j++)
                    for (int k = 0; k < this.FileInfo.SegmentCount; k++)
                        if (this._binaryReader.ReadByte() != 0)
                            this.Nodes[this.Nodes.Count - 1].Coordinates.Add(new(j, k));
            }

            #region sampleLength
            // With zero or one node, StartSample and SampleLength keep their default of 0.
            if (this.Nodes.Count > 1)
            {
                // q3 tracks the node with the smallest X and q1 the node with the largest. The
                // strict comparisons keep the first node seen on ties.
                double q1xmax = double.MinValue, q3xmin = double.MaxValue;
                PicNode q1 = null, q3 = null;
                foreach (var node in this.Nodes)
                {
                    if (q3xmin > node.X)
                    {
                        q3xmin = node.X;
                        q3 = node;
                    }
                    if (q1xmax < node.X)
                    {
                        q1xmax = node.X;
                        q1 = node;
                    }
                }
                if (q1 is not null && q3 is not null)
                {
                    // Slope in samples per X unit between the two extreme nodes. The long
                    // difference is divided by a double, so the slope keeps its fraction.
                    double k = (q1.Sample - q3.Sample) / (q1.X - q3.X);
                    // The line through the two extreme nodes is evaluated at X = 18 for
                    // StartSample, rounding halves away from zero. Example: nodes (X 100, Sample
                    // 5000) and (X 200, Sample 6000) give k = 10 and StartSample = 10 × (18 − 100)
                    // + 5000 = 4180.
                    this.FileInfo.StartSample = (int)Math.Round(k * (18 - q3.X) + q3.Sample, MidpointRounding.AwayFromZero);
                    // SampleLength is the rounded value at X = 567 minus StartSample. In the same
                    // example 10 × (567 − 100) + 5000 = 9670, so SampleLength = 9670 − 4180 =
                    // 5490.
                    this.FileInfo.SampleLength = (int)Math.Round(k * (567 - q3.X) + q3.Sample, MidpointRounding.AwayFromZero) - this.FileInfo.StartSample;
                }
            }
            #endregion
        }
        #endregion

        #region method
        /// <summary>
        /// Close
        /// </summary>
        public virtual void Close()
        {
            // Close and Dispose do the same work.
            Dispose();
        }

        /// <summary>
        /// Dispose
        /// </summary>
        public void Dispose()
        {
            // Closing the BinaryReader also closes the in-memory copy. The field is cleared so a
            // second call skips this step.
            if (_binaryReader is not null)
            {
                _binaryReader.Close();
                _binaryReader = null;
            }
            // The stream given at construction is closed here, so a caller using the file-name
            // constructor has nothing else to release.
            _stream.Close();
            _stream.Dispose();
        }
        #endregion
    }
}
