/*
 * Selects the Ev pal table chunk id and the Ev raw data type. Reading, null checking and writing
 * of the version, the table and the trailing bytes all come from the abstract pal table base.
 */
using System.IO;
using Quaneno.Core;

namespace Quaneno.Bin.Core
{
    internal class QuanenoRiffNY9TEvPalTableInfo : AbstractQuanenoRiffNY9TPalTableInfo
    {
        internal override ChunkId ChunkId
        {
            get
            {
                return ChunkId.NY9T_EvPalTable_Encrypt;
            }
        }
        internal override RawDataType RawDataType
        {
            get { return RawDataType.Ev; }
        }

        public QuanenoRiffNY9TEvPalTableInfo(byte[] table) : base(table)
        {

        }
        internal QuanenoRiffNY9TEvPalTableInfo(BinaryReader reader, RiffChunk infoChunk) : base(reader, infoChunk)
        {
        }
    }
}
