/*
 * Holds the four-character chunk identifiers of the ad5 format: main, format, data, and the two
 * scale-table chunks.
 */
namespace Quaneno.Core.Files.Ad5File
{
    internal class Ad5ChunkID
    {
        public const string MainChunkID = "ad5 ";
        public const string FormatChunkID = "fmt ";
        public const string DataChunkID = "data";
        public const string DifferentalTableChunkID = "dtb ";
        public const string NonDifferentalTableChunkID = "ndtb";
    }
}
