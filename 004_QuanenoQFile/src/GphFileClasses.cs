/*
 * Reads the gph RIFF layout into a header and a list of sample/level nodes, and serializes the
 * same pieces back. GphFileReader.Init looks up chunks in Chunks by their four-character ids. It
 * first builds GphFileInfo from an info chunk, then GphNodes from a data chunk, and throws a
 * FormatException if either is missing. GphFileInfo and GphNodes each seek the shared BinaryReader
 * to their chunk, read it, set EndChunk on it and seek back, while GphNode reads from wherever the
 * reader already stands. Each Serialize writes fields in the same order and widths that its
 * reading constructor reads them.
 */
namespace Quaneno.QFile
{
    using Quaneno.Core;
    using Quaneno.Core.Files;
    using Quaneno.Util;

    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using System.IO;
    using System.Linq;
    using System.Text;

    #region File Define

    /// <summary>
    /// Quaneno HDMIX gph reader class.
    /// </summary>
    public class GphFileReader : QuanenoRiffFileReader
    {
        /// <summary>
        /// Each member's Description is the chunk id that Init looks up, and declaration order
        /// fixes the order Init visits them. When a plain chunk and an x-prefixed chunk of one kind
        /// both exist, the later member's chunk is the one kept: " inf" wins over "xinf", and
        /// "xdat" wins over " dat".
        /// </summary>
        private enum ChunkId
        {
            [Description(" dat")]
            Data,
            [Description("xdat")]
            Data_Encrypt,
            [Description("xinf")]
            Info_Encrypt,
            [Description(" inf")]
            Info
        }

        /// <summary>
        /// One instance is created per reader and thrown by both missing-chunk checks in Init.
        /// </summary>
        private readonly FormatException ErrorMessageException = new FormatException("not a gph file format.");

        /// <summary>
        /// Quaneno HDMIX gph format file info.
        /// </summary>
        public GphFileInfo FileInfo { get; private set; }

        /// <summary>
        /// Quaneno HDMIX gph format file nodes.
        /// </summary>
        public List<GphNode> Nodes { get; set; }

        /// <summary>
        /// Quaneno HDMIX gph format file reader.
        /// </summary>
        /// <param name="fileName">gph format file path.</param>
        public GphFileReader(string fileName)
            : base(fileName)
        {

        }

        /// <summary>
        /// Quaneno HDMIX gph format file reader.
        /// </summary>
        /// <param name="inStream">gph format stream.</param>
        public GphFileReader(Stream inStream)
            : base(inStream, true)
        {

        }

        protected override void Init()
        {
            // First pass: the Where filter tests the loop's chunkid, not the chunk, so only the
            // Info and Info_Encrypt ids yield chunks here. Every such chunk is parsed and
            // overwrites FileInfo, so the last one read wins.
            foreach (ChunkId chunkid in Enum.GetValues(typeof(ChunkId)))
            {
                List<RiffChunk> chunks;
                if (Chunks.TryGetChunks(chunkid.GetDescription(), out chunks))
                {
                    foreach (RiffChunk chunk in chunks.Where(chunk => new[] { ChunkId.Info, ChunkId.Info_Encrypt }.Any(id => id == chunkid)))
                    {
                        FileInfo = new GphFileInfo(BinaryReader, chunk);
                    }
                }
            }

            // The info chunk is required before any data is parsed, so a file with only data
            // chunks fails here.
            if (FileInfo == null)
            {
                throw ErrorMessageException;
            }

            // The second pass does the same for Data and Data_Encrypt, replacing Nodes with each
            // chunk's node list in turn.
            foreach (ChunkId chunkid in Enum.GetValues(typeof(ChunkId)))
            {
                List<RiffChunk> chunks;
                if (Chunks.TryGetChunks(chunkid.GetDescription(), out chunks))
                {
                    foreach (RiffChunk chunk in chunks.Where(chunk => new[] { ChunkId.Data, ChunkId.Data_Encrypt }.Any(id => id == chunkid)))
                    {
                        Nodes = new GphNodes(BinaryReader, chunk).Nodes;
                    }
                }
            }

            // A file with info but no data chunk leaves Nodes null and is rejected here.
            if (new object[] { Nodes, FileInfo }.Any(obj => obj == null))
            {
                throw ErrorMessageException;
            }
        }
    }

    /// <summary>
    /// Quaneno HDMIX gph format file info.
    /// </summary>
    public class GphFileInfo : IRiffFormatSerializable
    {
        private readonly FormatException ErrorMessageException = new FormatException("not a gph file format.");
        /// <summary>
        /// Holds the major version the reader accepts; Initialization copies its major and minor
        /// into FormatVersion for new instances.
        /// </summary>
        private readonly Quaneno.Core.Version Version = new Quaneno.Core.Version(0, 0, 0, 0);

        /// <summary>
        /// Version info.
        /// </summary>
        public Quaneno.Core.Version FormatVersion { get; private set; } = new Quaneno.Core.Version(0, 0, 0, 0);

        /// <summary>
        /// Full scale height.
        /// </summary>
        public double Height { get; set; }

        /// <summary>
        /// Full scale width.
        /// </summary>
        public double Width { get; set; }

        /// <summary>
        /// Non Linear type.
        /// </summary>
        public NonLinearType NonLinearType { get; set; }

        public GphFileInfo()
        {
            Initialization();
        }

        /// <summary>
        /// Reads the info chunk as Int32 minor, Int32 major, double height, double width and one
        /// type byte, 25 bytes in the little-endian order BinaryReader uses. The reader's position
        /// is restored only when parsing succeeds.
        /// </summary>
        internal GphFileInfo(BinaryReader reader, RiffChunk infoChunk)
            : this()
        {
            try
            {
                var oldPosition = reader.BaseStream.Position;
                reader.BaseStream.Position = infoChunk.StreamPosition;
                FormatVersion.Minor = reader.ReadInt32();
                FormatVersion.Major = reader.ReadInt32();
                // Any major version other than Version.Major is rejected, with a fault code saying
                // whether the file is newer or older; the minor version is never checked.
                if (FormatVersion.Major > Version.Major)
                {
                    throw new FaultException<FileFormatErrorCode>(FileFormatErrorCode.FmtFaultBigVersion);
                }
                if (FormatVersion.Major < Version.Major)
                {
                    throw new FaultException<FileFormatErrorCode>(FileFormatErrorCode.FmtFaultSmallVersion);
                }

                Height = reader.ReadDouble();
                Width = reader.ReadDouble();

                // An unknown type byte does not fail; it maps to the enum's zero value through
                // NonLinearTypeConvertr.
                NonLinearType = new NonLinearTypeConvertr().Convert(reader.ReadByte());

                infoChunk.EndChunk = true;

                reader.BaseStream.Position = oldPosition;
            }
            catch (FaultException<FileFormatErrorCode> ex)
            {
                // Version faults are rethrown with the same code, so callers can tell them apart
                // from the generic FormatException that the next catch produces for read errors
                // such as reaching the end of the stream.
                throw new FaultException<FileFormatErrorCode>(ex.Code);
            }
            catch
            {
                throw ErrorMessageException;
            }
            finally
            {
                if (new object[] { FormatVersion, Height, Width }.Any(obj => obj == null))
                {
                    throw ErrorMessageException;
                }
            }
        }

        private void Initialization()
        {
            FormatVersion = new Quaneno.Core.Version(Version.Major, Version.Minor, 0, 0);

            Height = 0;
            Width = 0;

            NonLinearType = NonLinearType.NoneLinear;
        }

        /// <summary>
        /// Writes the fields in the order the reading constructor expects and returns the sum of
        /// the lengths the writer reports for each one.
        /// </summary>
        public long Serialize(RiffFileWriter writer)
        {
            long length = 0;

            length += writer.WriteValue32(FormatVersion.Minor);
            length += writer.WriteValue32(FormatVersion.Major);

            length += writer.WriteDouble(Height);
            length += writer.WriteDouble(Width);

            length += writer.WriteValue8(new NonLinearTypeConvertr().Convert(NonLinearType));

            return length;
        }

        #region Convertr

        private class NonLinearTypeConvertr
        {
            private readonly Dictionary<NonLinearType, byte> collection = new Dictionary<NonLinearType, byte>
                                                                              {
                                                                                  { NonLinearType.NoneLinear, 0x00 },
                                                                                  { NonLinearType.Continuous, 0x01 },
                                                                                  { NonLinearType.Discontinuous, 0x02 }
                                                                              };

            /// <summary>
            /// A type missing from the table is written as 0, the same byte as NoneLinear.
            /// </summary>
            internal byte Convert(NonLinearType type)
            {
                int ret;

                if (!collection.ContainsKey(type))
                {
                    ret = 0;
                }
                else
                {
                    ret = collection[type];
                }

                return (byte)ret;
            }

            internal NonLinearType Convert(byte value)
            {
                // Reverse lookup by value: an unknown byte such as 0x07 matches nothing, so
                // FirstOrDefault yields a default pair whose Key is default(NonLinearType), the
                // enum's zero value.
                return collection.FirstOrDefault(key => key.Value == value).Key;
            }
        }

        #endregion

    }

    /// <summary>
    /// Quaneno HDMIX gph format node.
    /// </summary>
    public class GphNodes : IRiffFormatSerializable
    {
        private readonly FormatException ErrorMessageException = new FormatException("not a gph nodes format.");

        /// <summary>
        /// Quaneno HDMIX gph format node.
        /// </summary>
        public List<GphNode> Nodes { get; set; }

        public GphNodes()
        {
            Initialization();
        }

        /// <summary>
        /// Reads the data chunk as an Int64 node count followed by that many 9-byte nodes. A count
        /// of zero or less leaves Nodes empty, and running out of data partway through the list
        /// becomes the FormatException.
        /// </summary>
        internal GphNodes(BinaryReader reader, RiffChunk infoChunk)
            : this()
        {
            try
            {
                var oldPosition = reader.BaseStream.Position;
                reader.BaseStream.Position = infoChunk.StreamPosition;

                // For example, a count of 2 consumes 8 + 2 × 9 = 26 bytes from the chunk start.
                var count = reader.ReadInt64();
                for (var i = 0; i < count; i++)
                {
                    Nodes.Add(new GphNode(reader));
                }

                infoChunk.EndChunk = true;

                reader.BaseStream.Position = oldPosition;
            }
            catch
            {
                throw ErrorMessageException;
            }
            finally
            {
                if (new object[] { Nodes }.Any(obj => obj == null))
                {
                    throw ErrorMessageException;
                }
            }
        }

        private void Initialization()
        {
            Nodes = new List<GphNode>();
        }

        /// <summary>
        /// Writes the count as 64 bits, then each node through writer.WriteBy, and sums every
        /// length reported.
        /// </summary>
        public long Serialize(RiffFileWriter writer)
        {
            long length = 0;

            length += writer.WriteValue64(Nodes.Count);
            length += Nodes.Sum(node => writer.WriteBy(node));

            return length;
        }
    }

    /// <summary>
    /// Quaneno HDMIX gph format node.
    /// </summary>
    public class GphNode : IRiffFormatSerializable
    {
        private readonly FormatException ErrorMessageException = new FormatException("not a gph node format.");

        /// <summary>
        /// Scale sample.
        /// </summary>
        public long Sample { get; set; }

        /// <summary>
        /// Level[0-255]
        /// </summary>
        /// <remarks>
        /// Brightness is 10 times.
        /// </remarks>>
        public byte Level { get; set; }

        public GphNode()
        {
            Initialization();
        }

        /// <summary>
        /// Reads one node at the reader's current position without seeking, so the caller must
        /// position the reader first; any read error becomes this node's FormatException.
        /// </summary>
        internal GphNode(BinaryReader reader)
            : this()
        {
            try
            {
                Sample = reader.ReadInt64();
                Level = reader.ReadByte();
            }
            catch
            {
                throw ErrorMessageException;
            }
            finally
            {
                if (new object[] { Sample, Level }.Any(obj => obj == null))
                {
                    throw ErrorMessageException;
                }
            }
        }

        private void Initialization()
        {
            Sample = 0;
            Level = 0;
        }

        public long Serialize(RiffFileWriter writer)
        {
            long length = 0;

            length += writer.WriteValue64(Sample);
            length += writer.WriteValue8(Level);

            return length;
        }
    }

    #endregion
}
