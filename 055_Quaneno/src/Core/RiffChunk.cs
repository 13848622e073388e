using System;
using System.Collections.Generic;
using System.Text;

namespace Quaneno.Core
{
    /// <summary>
    /// One chunk found in a RIFF stream: its id, where its data starts and how long the data is.
    /// For a list chunk the id is the list type, and the data starts after that type.
    /// </summary>
    public class RiffChunk
    {
        public RiffChunk(int identifier, int length, long streamPosition, bool isListChunk)
            : this(identifier, length, streamPosition, new RiffChunk[0], isListChunk)
        {
        }

        /// <summary>
        /// A chunk whose inner chunks have already been read, as for a list chunk.
        /// </summary>
        public RiffChunk(int identifier, int length, long streamPosition, IEnumerable<RiffChunk> chunks, bool isListChunk)
        {
            Identifier = identifier;
            IdentifierAsString = Encoding.ASCII.GetString(BitConverter.GetBytes(identifier));
            Length = length;
            StreamPosition = streamPosition;
            IsListChunk = isListChunk;
            Chunks = new RiffChunkCollection(chunks);
        }

        /// <summary>
        /// The chunk id as the little-endian number of its four characters.
        /// </summary>
        public int Identifier { get; }

        /// <summary>
        /// The four-character chunk id (for a list chunk, its list type).
        /// </summary>
        public string IdentifierAsString { get; }

        /// <summary>
        /// Stream offset of the first data byte, just after the chunk header.
        /// </summary>
        public long StreamPosition { get; }

        /// <summary>
        /// Number of data bytes, not counting the 8-byte header (12 bytes for a list chunk).
        /// </summary>
        public int Length { get; }

        public bool IsListChunk { get; }

        /// <summary>
        /// The chunks inside this one, once a reader has read them.
        /// </summary>
        public RiffChunkCollection Chunks { get; set; }

        /// <summary>
        /// Set by a reader once the chunk's data has been consumed.
        /// </summary>
        public bool EndChunk { get; set; }

        /// <summary>
        /// Set once the data of an encrypted chunk has been decrypted in place.
        /// </summary>
        public bool FinallyDecrypt { get; set; }

        public override string ToString()
        {
            return string.Format("{0} ({1} bytes at {2})", IdentifierAsString, Length, StreamPosition);
        }
    }
}
