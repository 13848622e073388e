/*
 * Reads and writes the header record of a Quaneno RIFF file and guards it with a 4-byte checksum.
 * The private serializer writes the three 32-bit fields and a zeroed checksum slot, then the
 * file-type, tool-name, date and version sub-chunks. It then reads the written bytes back, sums
 * them, encrypts the sum and writes it into the slot. The reading constructor parses the same
 * layout and builds the nested type, date and version objects from their sub-chunks. It then
 * recomputes the sum with the slot zeroed, compares it with the stored bytes and reports any
 * failure as a FormatException.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using Quaneno.Util;
using System.Linq;

namespace Quaneno.Core
{
    /// <summary>
    /// Header record of a Quaneno RIFF file: three 32-bit fields, a 4-byte checksum, then the file
    /// type, tool name, date and version sub-chunks.
    /// </summary>
    public class QuanenoRiffFileInfo : IRiffFormatSerializable
    {
        /// <summary>
        /// Starts from the defaults set by Initialization and then overrides them. A null product
        /// keeps the empty tool name, which the serializer replaces with the running assembly's
        /// name. The version is copied into a new instance rather than shared.
        /// </summary>
        public QuanenoRiffFileInfo(QuanenoRiffFileType fileType, bool hasChunkEncrypt, int fileFormatVer = 1, int encryptVer = 1, AssemblyProductAttribute product = null, QuanenoRiffFileVersion version = null)
            : this()
        {
            FileType = fileType;
            HasChunkEncrypt = hasChunkEncrypt;
            FileFormatVer = fileFormatVer;
            EncryptVer = encryptVer;
            if (product != null)
            {
                ToolName = product.Product;
            }
            if (version != null)
            {
                Version = new QuanenoRiffFileVersion(version.MajorNumber, version.MinorNumber, version.BuildNumber, version.RevisionNumber);
            }
        }

        /// <summary>
        /// A header of the given file type; the other fields keep their defaults.
        /// </summary>
        public QuanenoRiffFileInfo(QuanenoRiffFileType creator)
            : this()
        {
            FileType = creator;
        }

        /// <summary>
        /// One exception instance per header, thrown for every read failure; the exception that
        /// caused the failure is not kept.
        /// </summary>
        private readonly FormatException ErrorMessageException = new FormatException("not a Quaneno file format.");

        internal QuanenoRiffFileInfo()
        {
            Initialization();
        }

        /// <summary>
        /// Parses an existing header chunk. Initialization is not called here, so an absent
        /// sub-chunk leaves its property null, and the finally block turns that into the format
        /// error.
        /// </summary>
        internal QuanenoRiffFileInfo(BinaryReader reader, RiffChunk infoChunk)
        {
            try
            {
                long position = reader.BaseStream.Position;
                reader.BaseStream.Position = infoChunk.StreamPosition;
                // Fixed fields in stored order: format version, encrypt flag (any nonzero value is
                // true), encrypt version, then the 4 checksum bytes at offsets 12 to 15.
                FileFormatVer = reader.ReadInt32();
                HasChunkEncrypt = reader.ReadInt32() != 0;
                EncryptVer = reader.ReadInt32();
                Checksum = reader.ReadBytes(4);

                // The sub-chunks follow the 16 fixed bytes; their list replaces the chunk's Chunks
                // so that the lookups by id below can find them.
                infoChunk.Chunks = new RiffChunkCollection(RiffFileManager.ReadChunks(reader, infoChunk.StreamPosition + infoChunk.Length - 8));
                foreach (ChunkId chunkId in Enum.GetValues(typeof(ChunkId)))
                {
                    RiffChunk chunk;
                    if (infoChunk.Chunks.TryGetChunk(chunkId.GetDescription(), out chunk))
                    {
                        switch (chunkId)
                        {
                            case ChunkId.Extensions:
                                FileType = new QuanenoRiffFileType(reader, chunk);
                                break;
                            case ChunkId.ToolName:
                                ToolName = new QuanenoRiffFileText(reader, chunk).Text;
                                break;
                            case ChunkId.DateTime:
                                Date = new QuanenoRiffFileDateTime(reader, chunk);
                                break;
                            case ChunkId.Version:
                                Version = new QuanenoRiffFileVersion(reader, chunk);
                                break;
                        }
                    }
                }
                infoChunk.EndChunk = true;
                // Verification runs last, so a parse error in a sub-chunk is thrown before the
                // checksum is ever compared.
                if (VerifyCheaksum(reader, infoChunk) == false)
                {
                    throw new FormatException("not a Quaneno file format.");
                }
                // Reached only on success; after any exception the caller's position stays
                // wherever reading stopped.
                reader.BaseStream.Position = position;
            }
            catch
            {
                throw ErrorMessageException;
            }
            finally
            {
                // Runs after success and after failure alike. If any of the four parsed properties
                // is still null, the format error is thrown, and on the failure path it replaces
                // the exception thrown from the catch block.
                object[] objs =
                {
                    ToolName, FileType, Date, Version
                };
                if (objs.Any(obj => obj == null))
                {
                    throw ErrorMessageException;
                }
            }
        }

        /// <summary>
        /// Recomputes the checksum over the whole header data with the stored checksum bytes
        /// zeroed. This matches the serializer, which summed the data while the slot still held
        /// zeros.
        /// </summary>
        private bool VerifyCheaksum(BinaryReader reader, RiffChunk infoChunk)
        {
            long position = reader.BaseStream.Position;
            reader.BaseStream.Position = infoChunk.StreamPosition;
            byte[] infoBytes = reader.ReadBytes(infoChunk.Length);
            // Offsets 12 to 15 hold the checksum, right after the three 32-bit fields; zeroing
            // them makes the sum independent of the stored value.
            for (int i = 12; i < 12 + 4; i++)
            {
                infoBytes[i] = 0x00;
            }
            reader.BaseStream.Position = position;
            var newCheckBytes = GetChecksumByte(infoBytes);
            // True only when both arrays have the same length and no index holds differing bytes.
            return newCheckBytes.Length != Checksum.Length
                       ? false
                       : newCheckBytes.Where((t, i) => t != Checksum[i]).Any() == false;
        }

        /// <summary>
        /// Adds every byte as an unsigned value into an int, turns the sum into 4 bytes in the
        /// machine's byte order, and encrypts them in place. Example: data {1, 2, 3} sums to 6,
        /// which gives bytes 06 00 00 00 on a little-endian machine before encryption.
        /// </summary>
        private static byte[] GetChecksumByte(byte[] datas)
        {
            var check = datas.Aggregate(0, (current, data) => current + data);
            var checkBytes = BitConverter.GetBytes(check);
            Cryptor.Encrypt(checkBytes);
            return checkBytes;
        }

        /// <summary>
        /// Defaults for a new header: unknown file type, empty tool name, the current time, and
        /// version 0.0, which the serializer replaces with the running tool's version.
        /// </summary>
        private void Initialization()
        {
            FileType = new QuanenoRiffFileType(global::Quaneno.Core.FileType.Unknown);
            ToolName = string.Empty;
            Date = new QuanenoRiffFileDateTime(DateTime.Now);
            Version = new QuanenoRiffFileVersion(0, 0);
        }

        public long Serialize(RiffFileWriter writer)
        {
            return QuanenoRiffFileInfoSerializer.Serialize(writer, this);
        }

        public string ToolName { get; private set; }
        public QuanenoRiffFileType FileType { get; internal set; }
        public QuanenoRiffFileDateTime Date { get; private set; }
        public QuanenoRiffFileVersion Version { get; private set; }

        /// <summary>
        /// The version of the running tool, which the serializer writes when Version is 0.0.
        /// </summary>
        public QuanenoRiffFileVersion ToolVersion => QuanenoRiffFileInfoSerializer.GetToolVersion();
        public int FileFormatVer { get; internal set; }
        public bool HasChunkEncrypt { get; internal set; }
        public int EncryptVer { get; internal set; }
        /// <summary>
        /// Null for a header built in code until Serialize fills it; for a header that was read, it
        /// holds the 4 bytes found in the file.
        /// </summary>
        public byte[] Checksum { get; internal set; }

        #region Nested type: QuanenoRiffFileDateTime

        /// <summary>
        /// A header timestamp, stored as text in the fixed pattern yyyy/MM/dd HH:mm:ss, so
        /// fractions of a second are not kept.
        /// </summary>
        public class QuanenoRiffFileDateTime : IRiffFormatSerializable
        {
            public QuanenoRiffFileDateTime(int year, int month, int day, int hour, int minute, int second)
                : this(new DateTime(year, month, day, hour, minute, second))
            {
            }

            public QuanenoRiffFileDateTime(DateTime dateTime)
            {
                DateTime = dateTime;
            }

            internal QuanenoRiffFileDateTime(BinaryReader reader, RiffChunk chunk)
            {
                // 19 is the length of the text that ToString writes, for example 2006/10/30
                // 00:00:00; a chunk of any other size is rejected before parsing.
                if (chunk.Length != 19)
                {
                    throw new FormatException("not a date chunk.");
                }
                reader.BaseStream.Position = chunk.StreamPosition;
                DateTime = DateTime.Parse(System.Text.Encoding.UTF8.GetString(reader.ReadBytes(chunk.Length)));
            }

            public DateTime DateTime { get; private set; }

            public int Year
            {
                get { return DateTime.Year; }
            }

            public int Month
            {
                get { return DateTime.Month; }
            }

            public int Day
            {
                get { return DateTime.Day; }
            }

            public int Hour
            {
                get { return DateTime.Hour; }
            }

            public int Minute
            {
                get { return DateTime.Minute; }
            }

            public int Second
            {
                get { return DateTime.Second; }
            }

            #region IRiffFormatSerializable Members

            public long Serialize(RiffFileWriter writer)
            {
                return writer.WriteText(ToString());
            }

            #endregion

            public override string ToString()
            {
                return string.Format("{0:yyyy/MM/dd HH:mm:ss}", DateTime);
            }
        }

        #endregion

        #region Nested type: QuanenoRiffFileInfoSerialize

        private static class QuanenoRiffFileInfoSerializer
        {
            /// <summary>
            /// Writes the header body at the writer's current position and returns its length. The
            /// stream must be readable and seekable, because the written bytes are read back to
            /// compute the checksum and the writer then seeks back to store it.
            /// </summary>
            public static int Serialize(RiffFileWriter writer, QuanenoRiffFileInfo info)
            {
                int length = 0;
                long streamPosition = writer.Position;
                length += writer.WriteValue32(info.FileFormatVer);
                length += writer.WriteValue32(info.HasChunkEncrypt);
                length += writer.WriteValue32(info.EncryptVer);

                // Remember where the checksum goes. Zeros are written there first, so the summed
                // bytes match what the reader sees after it zeroes the slot.
                long checkPos = writer.Position;
                length += WriteChecksum(writer, new byte[4]);

                length += WriteFileType(writer, info.FileType);
                length += string.IsNullOrEmpty(info.ToolName)
                              ? WriteToolNameChunk(writer, GetToolName())
                              : WriteToolNameChunk(writer, info.ToolName);
                // A Utf16Xml file gets the fixed date 2006-10-30 and every other type gets
                // DateTime.Now; the Date held by the info object is not written.
                length += WriteDateChunk(writer, info.FileType.FileType == global::Quaneno.Core.FileType.Utf16Xml ? new DateTime(2006, 10, 30) : DateTime.Now); // 驗證需要
                // A version of 0.0 or lower is replaced by the running tool's version, so a
                // default header is not written with 0.0.
                length += info.Version.CompareTo(0, 0) <= 0 ? WriteVersionChunk(writer, GetToolVersion()) : WriteVersionChunk(writer, info.Version);
                long tempPos = writer.Position;

                writer.BaseStream.Position = streamPosition;
                var reader = new BinaryReader(writer.BaseStream);
                byte[] bs = reader.ReadBytes(length);

                info.Checksum = GetChecksumByte(bs);

                // Write the real checksum into its slot, then return to the end of the header so
                // that later writes append after it.
                writer.Position = checkPos;
                WriteChecksum(writer, info.Checksum);
                writer.Position = tempPos;
                return length;
            }

            private static string GetToolName()
            {
                // Uses the calling assembly when there is no entry assembly, and prefers the
                // product attribute over the simple assembly name.
                System.Reflection.Assembly assembly = System.Reflection.Assembly.GetEntryAssembly() ?? System.Reflection.Assembly.GetCallingAssembly();
                var attribute = (AssemblyProductAttribute)Attribute.GetCustomAttribute(assembly, typeof(AssemblyProductAttribute));
                if (attribute != null)
                {
                    return string.Format("{0}", attribute.Product);
                }
                AssemblyName name = assembly.GetName();
                return string.Format("{0}", name.Name);
            }

            /// <summary>
            /// Takes the entry (or calling) assembly's QuanenoProductVersionAttribute when present,
            /// otherwise its assembly version, and returns a four-part version with the usual
            /// padding.
            /// </summary>
            internal static QuanenoRiffFileVersion GetToolVersion()
            {
                System.Reflection.Assembly assembly = System.Reflection.Assembly.GetEntryAssembly() ?? System.Reflection.Assembly.GetCallingAssembly();
                var attribute = (QuanenoProductVersionAttribute)Attribute.GetCustomAttribute(assembly, typeof(QuanenoProductVersionAttribute));
                if (attribute != null)
                {
                    return new QuanenoRiffFileVersion(attribute.Version.MajorNumber, attribute.Version.MinorNumber, attribute.Version.BuildNumber, attribute.Version.RevisionNumber);
                }

                AssemblyName name = assembly.GetName();
                return new QuanenoRiffFileVersion(name.Version.Major, name.Version.Minor, name.Version.Build, name.Version.Revision);
            }

            private static int WriteChecksum(RiffFileWriter writer, byte[] checksum)
            {
                writer.Write(checksum, 0, 4);
                return 4;
            }

            private static int WriteFileType(RiffFileWriter writer, IRiffFormatSerializable fileType)
            {
                return writer.WriteChunkBy(ChunkId.Extensions.GetDescription(), fileType);
            }

            private static int WriteToolNameChunk(RiffFileWriter writer, string productName)
            {
                return writer.WriteChunkBy(ChunkId.ToolName.GetDescription(), new QuanenoRiffFileText(productName));
            }

            private static int WriteDateChunk(RiffFileWriter writer, DateTime date)
            {
                return writer.WriteChunkBy(ChunkId.DateTime.GetDescription(), new QuanenoRiffFileDateTime(date));
            }

            private static int WriteVersionChunk(RiffFileWriter writer, IRiffFormatSerializable version)
            {
                return writer.WriteChunkBy(ChunkId.Version.GetDescription(), version);
            }
        }

        #endregion

        /// <summary>
        /// Sub-chunk ids inside the header; each Description is the four-character id that is
        /// written to the file and looked up when reading.
        /// </summary>
        private enum ChunkId
        {
            [Description("exte")]
            Extensions,

            [Description("inam")]
            ToolName,

            [Description("idte")]
            DateTime,

            [Description("vern")]
            Version
        }
        #region Nested type: QuanenoRiffFileType

        public class QuanenoRiffFileType : IRiffFormatSerializable
        {
            public QuanenoRiffFileType(FileType type)
            {
                FileType = type;
            }

            /// <summary>
            /// Only the first 4 bytes of the chunk are lowercased and compared with each FileType
            /// description. The first match wins, and no match leaves Unknown.
            /// </summary>
            internal QuanenoRiffFileType(BinaryReader reader, RiffChunk chunk)
            {
                FileType = FileType.Unknown;
                reader.BaseStream.Position = chunk.StreamPosition;
                string text = System.Text.Encoding.UTF8.GetString(VerifyBytes(reader.ReadBytes(chunk.Length))).ToLower();
                foreach (var type in Enum.GetValues(typeof(FileType)).Cast<FileType>().Where(type => text.Equals(type.GetDescription())))
                {
                    FileType = type;
                    return;
                }
            }

            /// <summary>
            /// Keeps the first 4 bytes, or returns a copy unchanged when the input is shorter; for
            /// example, a 6-byte body yields its first 4 bytes.
            /// </summary>
            private static byte[] VerifyBytes(byte[] inByte)
            {
                var bytes = new System.Collections.Generic.List<byte>(inByte);
                if (bytes.Count < 4)
                {
                    return bytes.ToArray();
                }
                return bytes.GetRange(0, 4).ToArray();
            }

            public FileType FileType { get; private set; }

            #region IRiffFormatSerializable Members

            public long Serialize(RiffFileWriter writer)
            {
                return writer.WriteText(FileType.GetDescription());
            }

            #endregion

            public override string ToString()
            {
                return FileType.GetDescription();
            }
        }

        #endregion

        #region Nested type: QuanenoRiffFileVersion

        /// <summary>
        /// A version whose parts are fixed-width text: major 1 digit, minor 2, build 6 and revision
        /// 2. For example, (1, 2, 345, 6) is written as 1.02.000345.06.
        /// </summary>
        public class QuanenoRiffFileVersion : ProductVersion, IRiffFormatSerializable
        {
            public QuanenoRiffFileVersion(int major, int minor, int build, int revision)
                : base(string.Format("{0:D1}", major), string.Format("{0:D2}", minor), string.Format("{0:D6}", build), string.Format("{0:D2}", revision))
            {
            }

            public QuanenoRiffFileVersion(int major, int minor, int build)
                : this(major, minor, build, 0)
            {
            }

            public QuanenoRiffFileVersion(int major, int minor)
                : base(string.Format("{0:D1}", major), string.Format("{0:D2}", minor), "0", "00")
            {
            }

            public QuanenoRiffFileVersion(ProductVersion version)
                : base(version.Major, version.Minor, version.Build, version.Revision)
            {
            }

            /// <summary>
            /// Reads text such as 1.02.000345.06. It must split on dots into exactly four parts,
            /// otherwise a format error is thrown, and the parts are stored as text without further
            /// checks.
            /// </summary>
            internal QuanenoRiffFileVersion(BinaryReader reader, RiffChunk chunk)
            {
                reader.BaseStream.Position = chunk.StreamPosition;
                string verStr = System.Text.Encoding.UTF8.GetString(reader.ReadBytes(chunk.Length));
                string[] nums = verStr.Split(new[] { '.' });
                if (nums == null || nums.Length != 4)
                {
                    throw new FormatException("not a version chunk.");
                }
                Major = nums[0];
                Minor = nums[1];
                Build = nums[2];
                Revision = nums[3];
            }

            #region IRiffFormatSerializable Members

            public long Serialize(RiffFileWriter writer)
            {
                return writer.WriteText(ToString());
            }

            #endregion

            public override string ToString()
            {
                return string.Format("{0:D1}.{1:D2}.{2:D6}.{3:D2}", MajorNumber, MinorNumber, BuildNumber, RevisionNumber);
            }
        }

        #endregion
    }
}
