/*
 * Holds a 12-byte relocation record with an addend: an offset, an info word packing symbol index
 * and type, and an addend word that packs three small signed counts. ReadBinary fills it from a
 * stream and GetBytes produces its bytes.
 */
using System.Collections.Generic;
using System.IO;

namespace Quaneno.ElfFormat.Core
{
    public class RelAEntry
    {
        public int InfoSymbol { get; set; }
        public sbyte LshiftCnt { get; set; }
        public int Offset { get; set; }
        public sbyte RshiftCnt { get; set; }
        public sbyte Size { get; set; }
        public NyRelocationType InfoType { get; set; }
        /// <summary>
        /// Packs RshiftCnt into bits 16 to 23, LshiftCnt into bits 8 to 15 and Size into bits 0 to
        /// 7, so the top byte is always 0. For example, counts 2, 3 and 16 give 0x00020310. A count
        /// of -1 is stored as 0xFF and read back as -1.
        /// </summary>
        private uint Addend
        {
            get
            {
                uint res = 0;
                res = (uint)RshiftCnt << 16 & 0x00FF0000;
                res |= (uint)LshiftCnt << 8 & 0x0000FF00;
                res |= (uint)Size & 0x000000FF;
                return res;
            }
            set
            {
                RshiftCnt = (sbyte)((value >> 16 )&0xff);
                LshiftCnt = (sbyte)((value >> 8) & 0xff);
                Size = (sbyte)((value) & 0xff);                
            }
        }
        private void WriteBinary(BinaryWriter bwriter)
        {
            bwriter.Write(Offset);
            // The symbol index goes in the upper 24 bits and the type in the low byte.
            int mix = (InfoSymbol << 8) | (byte)InfoType;
            bwriter.Write(mix);
            bwriter.Write(Addend);
        }

        internal void ReadBinary(BinaryReader reader)
        {
            Offset = reader.ReadInt32();
            var mix = reader.ReadInt32();
            InfoSymbol = mix >> 8;
            InfoType = (NyRelocationType)((byte)mix);
            Addend = reader.ReadUInt32();
        }

        internal IEnumerable<byte> GetBytes()
        {
            // The MemoryStream wraps the fixed 12-byte buffer, so WriteBinary's three 4-byte
            // writes fill buff directly.
            var buff = new byte[0x0c];
            var writer = new BinaryWriter(new MemoryStream(buff));
            WriteBinary(writer);
            return buff;
        }
    }
}
