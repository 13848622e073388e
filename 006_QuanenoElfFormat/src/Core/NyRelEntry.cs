/*
 * Reads and writes an 8-byte relocation record: a 32-bit offset, then one word whose low byte is
 * the relocation type and whose upper 24 bits hold InfoExprOffset.
 */
using System.IO;

namespace Quaneno.ElfFormat.Core
{
    public class NyRelEntry : IElfFormatData
    {
        public int Offset { get; set; }
        public int InfoExprOffset { get; set; }
        public NyRelocationType InfoType { get; set; }

        public void Initialization()
        {
            InfoExprOffset = 0;
            Offset = 0;
        }

        public void Serialize(BinaryWriter writer)
        {
            writer.Write(Offset);
            // InfoExprOffset 5 with type 2 packs to 0x502; any bits of InfoExprOffset above the
            // low 24 are shifted out.
            int mix = (InfoExprOffset << 8) | (byte)InfoType;
            writer.Write(mix);
        }

        public void Load(BinaryReader reader)
        {
            Offset = reader.ReadInt32();
            var mix = reader.ReadInt32();
            // The arithmetic shift sign-extends, so a word with its top bit set comes back as a
            // negative offset.
            InfoExprOffset = mix >> 8;
            InfoType = (NyRelocationType)(((byte)mix)); 
        }
    }
}
