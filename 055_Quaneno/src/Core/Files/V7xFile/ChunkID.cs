/*
 * Holds the four-character chunk identifiers written into v7x files: main, format and data, plus
 * optional text-list, wave-mark and non-differential table chunks.
 */
namespace Quaneno.Core.Files.V7xFile
{
    class ChunkID
    {
        public const string MainChunkID = "v7x ";
        public const string FormatChunkID = "fmt ";
        public const string DataChunkID = "data";

        /*non-fixed-chunk*/
        public const string TextListChunkID = @"tlst";
        public const string WaveMarkChunkID = "wmrk";
        public const string NonDifferentalTableChunkID = "ndtb";
    }
}
