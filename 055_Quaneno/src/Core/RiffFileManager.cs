using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Quaneno.Core
{
    /// <summary>
    /// Reads the structure of RIFF streams: the file header and the chunks of one level.
    /// Chunks carry no pad byte; a list chunk ("LIST") holds a four-character list type before
    /// its data.
    /// </summary>
    public static class RiffFileManager
    {
        /// <summary>
        /// Bytes of a chunk header: the four-character id and the 32-bit data size.
        /// </summary>
        public const int CHUNK_HEADER_SIZE = 8;

        /// <summary>
        /// The form type that Quaneno's own files carry; it is seven characters long.
        /// </summary>
        public const string QUANENO_FORMAT_ID = "MIVIRIA";

        private const string RIFF_ID = "RIFF";
        private const string LIST_ID = "LIST";

        /// <summary>
        /// Reads the header at the start of the stream and the chunks that follow it up to the
        /// end of the stream. A stream that is not RIFF throws FormatException.
        /// </summary>
        public static RiffFileHeader ReadHeader(Stream stream)
        {
            stream.Position = 0;
            var reader = new BinaryReader(stream);
            if (stream.Length < 12 || ReadId(reader) != RIFF_ID)
            {
                throw new FormatException("not a RIFF file.");
            }
            int size = reader.ReadInt32();
            string formatId = ReadId(reader);
            // The Quaneno form type is longer than four characters; its rest follows directly.
            if (formatId == QUANENO_FORMAT_ID.Substring(0, 4) && stream.Length - stream.Position >= 3)
            {
                long position = stream.Position;
                string rest = Encoding.ASCII.GetString(reader.ReadBytes(3));
                if (formatId + rest == QUANENO_FORMAT_ID)
                {
                    formatId = QUANENO_FORMAT_ID;
                }
                else
                {
                    stream.Position = position;
                }
            }
            return new RiffFileHeader(formatId, size, new RiffChunkCollection(ReadChunks(reader, stream.Length)));
        }

        /// <summary>
        /// As ReadHeader, returning false instead of throwing when the stream is not RIFF.
        /// </summary>
        public static bool TryGetRiffFileHeader(Stream stream, out RiffFileHeader header)
        {
            try
            {
                header = ReadHeader(stream);
                return true;
            }
            catch (Exception)
            {
                header = null;
                return false;
            }
        }

        /// <summary>
        /// Reads the chunks that start before endPosition, from the reader's position on. The
        /// data of a list chunk is read for its inner chunks too, unless its list type marks it
        /// encrypted ("x"). A chunk that runs past the end of the stream throws FormatException.
        /// </summary>
        public static List<RiffChunk> ReadChunks(BinaryReader reader, long endPosition)
        {
            Stream stream = reader.BaseStream;
            var chunks = new List<RiffChunk>();
            while (stream.Position < endPosition && stream.Position + CHUNK_HEADER_SIZE <= stream.Length)
            {
                int identifier = reader.ReadInt32();
                int size = reader.ReadInt32();
                long dataPosition = stream.Position;
                if (size < 0 || dataPosition + size > stream.Length)
                {
                    throw new FormatException("chunk exceeds the stream.");
                }

                RiffChunk chunk;
                if (IdToString(identifier) == LIST_ID && size >= 4)
                {
                    int listType = reader.ReadInt32();
                    long listDataPosition = stream.Position;
                    int listLength = size - 4;
                    IEnumerable<RiffChunk> children = new RiffChunk[0];
                    if (!IdToString(listType).StartsWith("x"))
                    {
                        try
                        {
                            children = ReadChunks(reader, listDataPosition + listLength);
                        }
                        catch (FormatException)
                        {
                            children = new RiffChunk[0];
                        }
                    }
                    chunk = new RiffChunk(listType, listLength, listDataPosition, children, true);
                }
                else
                {
                    chunk = new RiffChunk(identifier, size, dataPosition, false);
                }
                chunks.Add(chunk);
                stream.Position = dataPosition + size;
            }
            return chunks;
        }

        private static string ReadId(BinaryReader reader)
        {
            return Encoding.ASCII.GetString(reader.ReadBytes(4));
        }

        private static string IdToString(int identifier)
        {
            return Encoding.ASCII.GetString(BitConverter.GetBytes(identifier));
        }
    }
}
