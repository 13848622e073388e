/*
 * Reads and writes an 8-byte i386 relocation record: a 32-bit offset followed by an info word with
 * the symbol index in its upper 24 bits and the relocation type in its low byte.
 */
using System.IO;

namespace Quaneno.ElfFormat.Core
{
    public sealed class RelEntry : IElfFormatData
    {
        public RelEntry()
        {
            Initialization();
        }

        public int Offset { get; set; }
        public int InfoSymbol { get; set; }
        public I386RelocationType InfoType { get; set; }       

        public void Serialize(BinaryWriter bwriter)
        {
            bwriter.Write(Offset);
            // Symbol 3 with type 1 packs to 0x301. Load splits it back with a sign-extending shift
            // and a byte cast.
            int mix = (InfoSymbol << 8) | (byte)InfoType;
            bwriter.Write(mix);
        }

        public void Load(BinaryReader reader)
        {
            Offset = reader.ReadInt32();
            var mix = reader.ReadInt32();
            InfoSymbol = mix >> 8;
            InfoType = (I386RelocationType)((byte)mix);
        }

        internal byte[] GetBytes()
        {
            // The buffer holds exactly the 8 bytes Serialize writes. The MemoryStream wraps this
            // array, so the data stays in buff after the writer is closed.
            var buff = new byte[8];
            var writer = new BinaryWriter(new MemoryStream(buff));
            Serialize(writer);
            writer.Close();
            return buff;
        }

        public void Initialization()
        {
            InfoSymbol = 0;
            Offset = 0;
        }
    }
}
