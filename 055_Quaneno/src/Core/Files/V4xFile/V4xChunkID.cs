/*
 * Holds the four-character chunk identifiers of the v4x format: fixed main, data and format
 * chunks, plus optional list chunks, their item chunks and two table chunks.
 */
namespace Quaneno.Core.Files.V4xFile
{
    class V4xChunkID
    {
        public const string MainChunkID = "v4x ";
        public const string DataChunkID = "data";
        public const string FormatChunkID = "fmt ";
        /*non-fixed-chunk*/
        public const string QioListChunkID = @"qlst";
        public const string WaveMarkListChunkID = @"wlst";
        public const string TextListChunkID = @"tlst";

        public const string QioChunkID = "qio ";
        public const string WaveMarkChunkID = "wmrk";
        public const string TextChunkID = "text";
        public const string Table_Bit4ChunkID = "b4tb";
        public const string Table_Bit5ChunkID = "b5tb";
    }
}
