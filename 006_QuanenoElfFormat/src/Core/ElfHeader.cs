/*
 * Models the 32-bit ELF file header and moves it to and from a binary stream. The constructor
 * fills every field with defaults for a relocatable i386 file, with all offsets, sizes and counts
 * at zero. Serialize and Load walk the fields in the same fixed order, starting with the embedded
 * identification block, so a header written by one can be read back by the other.
 */
using System.IO;

namespace Quaneno.ElfFormat.Core
{
    public class ElfHeader : IElfFormatData
    {
        /// <summary>
        /// Elf header 初始建構
        /// </summary>
        internal ElfHeader()
        {
            Initialization();
        }

        /// <summary> e_ident[EI_NIDENT] </summary>
        public E_Ident Iden { get; internal set; }

        /// <summary> e_machine </summary>
        public E_Machine Machine { get; internal set; }

        /// <summary> e_type </summary>
        public E_Type Type { get; internal set; }

        /// <summary> e_version </summary>
        public E_Version Version { get; internal set; }

        /// <summary> e_ehsize </summary>
        public ushort Ehsize { get; internal set; }

        /// <summary> e_entry </summary>
        public int Entry { get; internal set; }

        /// <summary> e_flags </summary>
        public EI_Flag Flags { get; set; }

        /// <summary> e_phentsize </summary>
        public ushort Phentsize { get; internal set; }

        /// <summary> e_phnum </summary>
        public ushort Phnum { get; internal set; }

        /// <summary> e_phoff </summary>
        public int Phoff { get; internal set; }

        /// <summary> e_shentsize </summary>
        public ushort Shentsize { get; internal set; }

        /// <summary> e_shnum </summary>
        public ushort Shnum { get; internal set; }

        /// <summary> e_shoff </summary>
        public int Shoff { get; internal set; }

        /// <summary> e_shstrndx </summary>
        public ushort Shstrndx { get; internal set; }

        /// <summary>
        /// 初始化ELF Header中的各屬性
        /// </summary>
        public void Initialization()
        {
            // A fresh identification block defaults to 32-bit little-endian, so a default header
            // describes an ELF32 LSB relocatable object.
            Iden = new E_Ident();
            Machine = E_Machine.EM_386;
            Type = E_Type.ET_REL;
            Version = E_Version.EV_CURRENT;
            Ehsize = 0x00;
            Entry = 0x00;
            Flags = 0;
            Phentsize = 0x00;
            Phnum = 0x00;
            Phoff = 0x00;
            Shentsize = 0x00;
            Shnum = 0x00;
            Shoff = 0x00;
            Shstrndx = 0x00;
        }

        /// <summary>
        /// 使用Stream輸出ElfFormat的內容。
        /// </summary>
        /// <param name="bwriter">要把資料寫入至的BinaryWriter。</param>
        public void Serialize(BinaryWriter bwriter)
        {
            // Writes 16 identification bytes followed by the fields in ELF32 order, 52 bytes in
            // all. This order differs from the property declaration order, so reordering these
            // lines changes the file layout. BinaryWriter always writes little-endian, whatever
            // ei_data holds.
            Iden.Serialize(bwriter);
            bwriter.Write((ushort)Type);
            bwriter.Write((ushort)Machine);
            bwriter.Write((uint)Version);
            bwriter.Write(Entry);
            bwriter.Write(Phoff);
            bwriter.Write(Shoff);
            bwriter.Write((int)Flags);
            bwriter.Write(Ehsize);
            bwriter.Write(Phentsize);
            bwriter.Write(Phnum);
            bwriter.Write(Shentsize);
            bwriter.Write(Shnum);
            bwriter.Write(Shstrndx);
        }

        public void Load(BinaryReader reader)
        {
            // Mirrors Serialize field for field and reuses the Iden instance made by the
            // constructor. A bad magic throws from Iden.Load before anything else is read, and the
            // enum casts accept any stored number without checking it.
            Iden.Load(reader);
            Type = (E_Type)reader.ReadUInt16();
            Machine = (E_Machine)reader.ReadUInt16();
            Version = (E_Version)reader.ReadUInt32();
            Entry = reader.ReadInt32();
            Phoff = reader.ReadInt32();
            Shoff = reader.ReadInt32();
            Flags = (EI_Flag)reader.ReadInt32();
            Ehsize = reader.ReadUInt16();
            Phentsize = reader.ReadUInt16();
            Phnum = reader.ReadUInt16();
            Shentsize = reader.ReadUInt16();
            Shnum = reader.ReadUInt16();
            Shstrndx = reader.ReadUInt16();

        }
    }
}
