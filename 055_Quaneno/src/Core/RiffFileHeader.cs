namespace Quaneno.Core
{
    /// <summary>
    /// The "RIFF" header of a file: its form type and the chunks at its top level.
    /// </summary>
    public class RiffFileHeader
    {
        public RiffFileHeader(string formatId, int size, RiffChunkCollection chunks)
        {
            FormatId = formatId;
            Size = size;
            Chunks = chunks;
        }

        /// <summary>
        /// The form type, e.g. "WAVE", "v5x " or "MIVIRIA".
        /// </summary>
        public string FormatId { get; }

        /// <summary>
        /// The size field of the header as written.
        /// </summary>
        public int Size { get; }

        public RiffChunkCollection Chunks { get; }
    }
}
