using System;
using System.IO;
using System.Text;

namespace Quaneno.Core
{
    /// <summary>
    /// A tool-version limit chunk: the lowest version of the named tool that may read the file.
    /// It is written under "xtvl" (encrypted); readers also take the plain " tvl". The data is
    /// an Int32 layout version, the tool name and the version text "major.minor.build.revision",
    /// each string as an Int32 UTF-8 byte count and the bytes; bytes after them are kept.
    /// </summary>
    public class QuanenoRiffToolVersionLimitInfo : IExternalRiffSerializable
    {
        private readonly FormatException ErrorMessageException = new FormatException("not a tool version limit format.");

        public QuanenoRiffToolVersionLimitInfo()
        {
        }

        /// <summary>
        /// Reads the chunk, then restores the reader's position. Any read failure is reported as a
        /// FormatException.
        /// </summary>
        public QuanenoRiffToolVersionLimitInfo(BinaryReader reader, RiffChunk infoChunk)
        {
            try
            {
                long streamPosition = reader.BaseStream.Position;
                reader.BaseStream.Position = infoChunk.StreamPosition;
                LimitInfoVer = reader.ReadInt32();
                ToolName = ReadString(reader);
                string[] parts = ReadString(reader).Split('.');
                if (parts.Length != 4)
                {
                    throw ErrorMessageException;
                }
                Version = new ProductVersion(parts[0], parts[1], parts[2], parts[3]);
                if (reader.BaseStream.Position < infoChunk.StreamPosition + infoChunk.Length)
                {
                    ExtraData = reader.ReadBytes((int)(infoChunk.StreamPosition + infoChunk.Length - reader.BaseStream.Position));
                }
                infoChunk.EndChunk = true;
                reader.BaseStream.Position = streamPosition;
            }
            catch
            {
                throw ErrorMessageException;
            }
        }

        /// <summary>
        /// The name of the tool, e.g. the description of its ToolId.
        /// </summary>
        public string ToolName { get; set; } = string.Empty;

        /// <summary>
        /// The lowest version of the tool that may read the file.
        /// </summary>
        public ProductVersion Version { get; set; } = new ProductVersion();

        public int LimitInfoVer { get; set; } = 0;

        internal byte[] ExtraData { get; set; } = new byte[0];

        public string GetChunkId()
        {
            return "xtvl";
        }

        public long Serialize(RiffFileWriter writer)
        {
            long length = 0;
            length += writer.WriteValue32(LimitInfoVer);
            length += writer.WriteString(ToolName);
            length += writer.WriteString(string.Format("{0}.{1}.{2}.{3}", Version.Major, Version.Minor, Version.Build, Version.Revision));
            length += writer.Write(ExtraData, 0, ExtraData.Length);
            return length;
        }

        private static string ReadString(BinaryReader reader)
        {
            int length = reader.ReadInt32();
            return Encoding.UTF8.GetString(reader.ReadBytes(length));
        }
    }
}
