/*
 * Represents one 16-byte ELF32 symbol table entry: name index, value, size, an info byte, other,
 * and a 16-bit section index. Bind and Type are views onto the single info byte, using its high
 * and low nibble, and each setter keeps the other nibble intact.
 */
using System;
using System.IO;

namespace Quaneno.ElfFormat.Core
{
    public class SymbolEntry : IElfFormatData, ICloneable
    {
        byte _info;

        public int Shndx { get; set; }
        public SymbolEntry()
        {
            Initialization();
        }

        public SymbolBind Bind
        {
            get { return (SymbolBind)(byte)(_info >> 4); }
            // Only the low four bits of value are kept. With Type 2 already set, setting Bind 1
            // makes _info 0x12.
            set { _info = (byte)((_info & 0x0F) | ((byte)value & 0x0F) << 4); }
        }

        public int Name { get; set; }

        public byte Other { get; set; }

        public int Size { get; set; }

        public ElfSymbolType Type
        {
            get { return (ElfSymbolType)(byte)(_info & 0x0F); }
            // Uses + rather than |, which gives the same result because the masked high nibble and
            // the new low nibble share no bits.
            set { _info = (byte)((_info & 0xF0) + ((byte)value & 0x0F)); }
        }

        public int Value { get; set; }

        /// <summary>
        /// All fields are value types, so the copy shares nothing with the original.
        /// </summary>
        public object Clone()
        {
            return new SymbolEntry
            {
                _info = _info,
                Name = Name,
                Other = Other,
                Shndx = Shndx,
                Size = Size,
                Value = Value,
            };
        }

        /// <summary>
        /// Size and Shndx are not reset here; on a new entry they are already 0.
        /// </summary>
        public void Initialization()
        {
            Other = 0;
            _info = 0;
            Value = 0;
            Name = 0;
        }

        public void Load(BinaryReader reader)
        {
            Name = reader.ReadInt32();
            Value = reader.ReadInt32();
            Size = reader.ReadInt32();
            _info = reader.ReadByte();
            Other = reader.ReadByte();
            Shndx = reader.ReadUInt16();
        }

        public void Serialize(BinaryWriter bwriter)
        {
            bwriter.Write(Name);
            bwriter.Write(Value);
            bwriter.Write(Size);
            bwriter.Write(_info);
            bwriter.Write(Other);
            // Shndx is written as 16 bits, so only values from 0 to 65535 survive a write and
            // read.
            bwriter.Write((ushort)Shndx);
        }

        internal byte[] GetBytes()
        {
            var buff = new byte[0x10];
            var writer = new BinaryWriter(new MemoryStream(buff));
            Serialize(writer);
            writer.Close();
            return buff;
        }
    }
}
