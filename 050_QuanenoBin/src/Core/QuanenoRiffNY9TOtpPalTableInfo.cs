/*
 * Selects the Otp pal table chunk id and the Otp raw data type. Reading, null checking and writing
 * of the version, the table and any trailing bytes all come from the shared abstract pal table
 * base.
 */
using System.IO;
using Quaneno.Core;

namespace Quaneno.Bin.Core
{
    internal class QuanenoRiffNY9TOtpPalTableInfo : AbstractQuanenoRiffNY9TPalTableInfo
    {
        internal override ChunkId ChunkId
        {
            get
            {
                return ChunkId.NY9T_OtpPalTable_Encrypt;
            }
        }
        internal override RawDataType RawDataType
        {
            get { return RawDataType.Otp; }
        }

        public QuanenoRiffNY9TOtpPalTableInfo(byte[] table) : base(table)
        {

        }
        internal QuanenoRiffNY9TOtpPalTableInfo(BinaryReader reader, RiffChunk infoChunk) : base(reader, infoChunk)
        {
        }
    }
}
