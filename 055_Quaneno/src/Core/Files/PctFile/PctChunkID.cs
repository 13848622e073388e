/*
 * Holds the four-character chunk identifiers of the pct format: main, format, data, and the two
 * scale-table chunks.
 */
namespace Quaneno.Core.Files.PctFile
{
    internal class PctChunkID
    {
        public const string MainChunkID = "pct ";
        public const string FormatChunkID = "fmt ";
        public const string DataChunkID = "data";
        public const string DifferentalTableChunkID = "dtb ";
        public const string NonDifferentalTableChunkID = "ndtb";
    }
}
