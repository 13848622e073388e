/*
 * Reads and writes the 16-byte ELF identification block: four magic bytes, one byte each for
 * class, data encoding and version, then nine padding bytes. A new instance defaults to 32-bit,
 * little-endian, current version.
 */
using System.IO;

namespace Quaneno.ElfFormat.Core
{
    public class E_Ident : IElfFormatData
    {
        readonly byte[] _mag = new byte[] { 0x7f, 0x45, 0x4c, 0x46 };//.ELF

        internal E_Ident()
        {
            Initialization();
        }


        public ET_Class ei_class { get; internal set; }

        public EI_Data ei_data { get; internal set; }

        public EI_Version ei_version { get; internal set; }

        internal byte[] pad { get; set; }

        public void Initialization()
        {
            ei_class = ET_Class.ELFCLASS32;
            ei_data = EI_Data.ELFDATA2LSB;
            ei_version = EI_Version.EV_CURRENT;
            // Nine padding bytes bring the block to 16 bytes (4 + 3 + 9).
            pad = new byte[9];
        }

        public void Serialize(BinaryWriter bw)
        {
            bw.Write(_mag);
            bw.Write((byte)ei_class);
            bw.Write((byte)ei_data);
            bw.Write((byte)ei_version);
            bw.Write(pad);
        }

        public void Load(BinaryReader reader)
        {
            var mag = new byte[4];
            reader.Read(mag, 0, 4);
            // Any mismatch in the four magic bytes throws FileLoadException before the class, data
            // and version bytes are read.
            for (int i = 0; i < 4; i++)
            {
                if (mag[i] != _mag[i])
                {
                    throw new FileLoadException("cannot load ELF header.");
                }
            }
            ei_class = (ET_Class)reader.ReadByte();
            ei_data = (EI_Data)reader.ReadByte();
            ei_version = (EI_Version)reader.ReadByte();
            // The padding is skipped with Seek rather than read, so the stream must support
            // seeking and pad keeps its earlier contents.
            reader.BaseStream.Seek(9, SeekOrigin.Current);
        }
    }
}
