/*
 * Holds one 32-bit ELF section header and moves it to and from a stream as ten 4-byte fields, 40
 * bytes in all. The section's name string is kept in Name, but only its string table index,
 * NameIdx, is serialized.
 */
using System.IO;

namespace Quaneno.ElfFormat.Core
{
    public class SectionHeader : IElfFormatData
    {
        /// <summary>
        /// 初始化為空的SectionHeader
        /// </summary>
        internal SectionHeader()
        {
            Initialization();
        }

        /// <summary>
        /// Copies type, flags, address, alignment, entry size and name. NameIdx, Offset, Size, Link
        /// and Info are not copied and start at 0.
        /// </summary>
        internal SectionHeader(SectionHeader header)
        {
            Type = header.Type;
            Flags = header.Flags;
            Addr = header.Addr;
            Addralign = header.Addralign;
            EntSize = header.EntSize;
            Name = header.Name;
        }

        #region properties
        /// <summary>
        /// Index of the name in the section name string table; SectionList.Add sets it when the
        /// section is added.
        /// </summary>
        internal int NameIdx { get; set; }

        /// <summary> sh_type </summary>
        public ElfSectionType Type { get; set; }

        /// <summary> sh_flags </summary>
        public SectionFlag Flags { get; set; }

        /// <summary> sh_addr </summary>
        public int Addr { get; internal set; }

        /// <summary> sh_offset </summary>
        public int Offset { get; internal set; }

        /// <summary> sh_size </summary>
        public int Size { get; set; }

        /// <summary> sh_link </summary>
        public int Link { get; set; }

        /// <summary> sh_info </summary>
        public int Info { get; set; }

        /// <summary> sh_addralign </summary>
        public int Addralign { get; internal set; }

        /// <summary> sh_entsize </summary>
        public int EntSize { get; internal set; }

        /// <summary>
        /// Section Name.
        /// </summary>
        internal string Name { get; set; }
        #endregion

        /// <summary>
        /// 初始化SectionHeader中的各屬性
        /// </summary>
        public void Initialization()
        {
            NameIdx = 0;
            Type = ElfSectionType.SHT_NULL;
            Flags = 0;
            Addr = 0;
            Offset = 0;
            Size = 0;
            Link = 0;
            Info = 0;
            Addralign = 0;
            EntSize = 0;
            Name = string.Empty;
        }

        /// <summary>
        /// Field order matches the ELF32 section header, and Name itself is never written.
        /// </summary>
        public void Serialize(BinaryWriter writer)
        {
            writer.Write(NameIdx);
            writer.Write((uint)Type);
            writer.Write((uint)Flags);
            writer.Write(Addr);
            writer.Write(Offset);
            writer.Write(Size);
            writer.Write(Link);
            writer.Write(Info);
            writer.Write(Addralign);
            writer.Write(EntSize);            
        }

        public void Load(BinaryReader reader)
        {
            // Only NameIdx is filled from the stream, so Name stays as it was, which is empty
            // after the default constructor.
            NameIdx = reader.ReadInt32();
            Type = (ElfSectionType)reader.ReadInt32();
            Flags = (SectionFlag)reader.ReadInt32();
            Addr = reader.ReadInt32();
            Offset = reader.ReadInt32();
            Size = reader.ReadInt32();
            Link = reader.ReadInt32();
            Info = reader.ReadInt32();
            Addralign = reader.ReadInt32();
            EntSize = reader.ReadInt32();            
        }
    }
}
