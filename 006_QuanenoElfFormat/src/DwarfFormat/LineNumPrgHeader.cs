/*
 * Holds a DWARF version-2 line-program header, including its include-directory and file-name
 * tables, and converts it to and from bytes. Initialization sets the default parameters that the
 * encoders use for special opcodes. Load reads the same layout back but appends the tables to the
 * lists already present, which is why the reader calls Clear first. HeaderLength is computed from
 * the current contents to give the byte count Serialize writes after the header_length field.
 */
namespace Quaneno.ElfFormat.DwarfFormat
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text;
    using Quaneno.ElfFormat.Core;


    internal class LineNumPrgHeader
    {
        public LineNumPrgHeader()
        {
            this.Initialization();
        }

        public int HeaderLength
        {
            get
            {
                // The 5 covers minimum_instruction_length, default_is_stmt, line_base, line_range
                // and opcode_base, one byte each. Example with the defaults, no directories and
                // one file "a.s": 5 + 12 + 1 + (4 + 3) + 1 = 26.
                int result = 5;
                result += StandardOpcodeLengths.Length;
                foreach (string current in IncludeDirectories)
                {
                    result = result + Encoding.UTF8.GetByteCount(current) + 1;
                }
                // Adds the terminator byte of the include-directory list.
                result++;
                foreach (FileName current2 in FileNames)
                {
                    result += current2.Length;
                }
                // Adds the terminator byte of the file-name table.
                result++;
                return result;
            }
        }

        public int UnitLength { get; set; }

        public ushort Version { get; set; }

        public byte MinimumInstructionLength { get; set; }

        public byte DefaultIsSmt { get; set; }

        public sbyte LineBase { get; set; }

        public byte LineRange { get; set; }

        public byte OpcodeBase { get; set; }

        public byte[] StandardOpcodeLengths { get; set; }

        public List<string> IncludeDirectories { get; set; }

        public List<FileName> FileNames { get; set; }

        public void Initialization()
        {
            // Holds one operand count for each standard opcode 1 to 12, matching the OpcodeBase of
            // 13 set below.
            this.StandardOpcodeLengths = new byte[]
            {
                0,
                1,
                1,
                1,
                1,
                0,
                0,
                0,
                1,
                0,
                0,
                1
            };
            this.FileNames = new List<FileName>();
            this.IncludeDirectories = new List<string>();
            // A line base of -2 and range of 12 let a special opcode express line deltas from -2
            // to 9.
            this.OpcodeBase = 13;
            this.LineRange = 12;
            this.LineBase = -2;
            this.DefaultIsSmt = 1;
            this.MinimumInstructionLength = 1;
            this.Version = 2;
        }

        public void AddFile(string name)
        {
            var fileName = new FileName
            {
                Name = name
            };

            FileNames.Add(fileName);
        }

        /// <summary>
        /// Resets the header for a fresh Load. LineBase and LineRange go back to their defaults,
        /// the other scalars become 0, and the opcode-length array is dropped until Load replaces
        /// it.
        /// </summary>
        public void Clear()
        {
            UnitLength = 0;
            Version = 0;
            MinimumInstructionLength = 0;
            DefaultIsSmt = 0;
            LineBase = -2;
            LineRange = 12;
            OpcodeBase = 0;
            StandardOpcodeLengths = null;
            IncludeDirectories.Clear();
            FileNames.Clear();
        }

        public void Serialize(BinaryWriter bwriter)
        {
            // BinaryWriter writes these little-endian in DWARF field order, and HeaderLength is
            // recomputed from the current tables at this point.
            bwriter.Write(UnitLength);
            bwriter.Write(Version);
            bwriter.Write(HeaderLength);
            bwriter.Write(MinimumInstructionLength);
            bwriter.Write(DefaultIsSmt);
            bwriter.Write(LineBase);
            bwriter.Write(LineRange);
            bwriter.Write(OpcodeBase);
            bwriter.Write(StandardOpcodeLengths);

            foreach (string current in IncludeDirectories)
            {
                // Each directory is written as its characters followed by a NUL, and an extra NUL
                // after the loop ends the list.
                bwriter.Write((current).ToArray<char>());
                bwriter.Write((byte)0);
            }
            bwriter.Write((byte)0);

            foreach (FileName current2 in FileNames)
            {
                current2.Serialize(bwriter);
            }
            bwriter.Write((byte)0);
        }

        public void Load(BinaryReader reader, IDwarfDebugVerboseOutput verbose)
        {
            this.UnitLength = reader.ReadInt32();
            verbose.Verbose("line-header", "UnitLength: 0x{0:x}", this.UnitLength);

            this.Version = reader.ReadUInt16();
            verbose.Verbose("line-header", "Version: {0}", this.Version);

            // header_length is read and discarded, because the table walks below find the end of
            // the header by its terminators.
            reader.ReadInt32();
            
            this.MinimumInstructionLength = reader.ReadByte();
            verbose.Verbose("line-header", "MinimumInstructionLength: {0}", this.MinimumInstructionLength);

            this.DefaultIsSmt = reader.ReadByte();
            verbose.Verbose("line-header", "DefaultIsSmt: {0}", this.DefaultIsSmt);

            this.LineBase = reader.ReadSByte();
            verbose.Verbose("line-header", "LineBase: {0}", this.LineBase);

            this.LineRange = reader.ReadByte();
            verbose.Verbose("line-header", "LineRange: {0}", this.LineRange);

            this.OpcodeBase = reader.ReadByte();
            verbose.Verbose("line-header", "OpcodeBase: {0}", this.OpcodeBase);

            verbose.Verbose("line-header", "Standard opcode lengths:");
            // The table has OpcodeBase - 1 entries, one per standard opcode, so a base of 13 gives
            // 12 bytes.
            this.StandardOpcodeLengths = new byte[(int)(this.OpcodeBase - 1)];
            for (int i = 0; i < this.OpcodeBase - 1; i++)
            {
                this.StandardOpcodeLengths[i] = reader.ReadByte();
                verbose.Verbose("line-header", "  {0}: {1}", i, this.StandardOpcodeLengths[i]);
            }
            verbose.Verbose("line-header", "");

            // Directories are NUL-terminated strings, and a zero byte where a string would start
            // ends the list.
            var b2 = reader.ReadByte();
            while (b2 != 0)
            {
                List<byte> list = new List<byte>();
                while (b2 != 0)
                {
                    list.Add(b2);
                    b2 = reader.ReadByte();
                }
                this.IncludeDirectories.Add(Encoding.UTF8.GetString(list.ToArray()));
                b2 = reader.ReadByte();
            }

            verbose.Verbose("line-header", "File name table:");
            // PeekChar looks ahead without consuming, so the first name byte is still there for
            // FileName.Load. A zero ends the table and is consumed after the loop.
            var b = (byte)reader.PeekChar();
            while (b != 0)
            {
                var fileName = new FileName();
                fileName.Load(reader);
                FileNames.Add(fileName);
                // FileNames.Count after the add is the 1-based number that set_file uses for this
                // entry.
                verbose.Verbose("line-header", "  {0}: {1}", FileNames.Count, fileName);
                b = (byte)reader.PeekChar();
            }
            verbose.Verbose("line-header", "");
            reader.ReadByte();
        }

        public IEnumerable<byte> GetBytes()
        {
            // Serializes into a memory stream and copies its whole content out as an array.
            MemoryStream output = new MemoryStream();
            BinaryWriter bwriter = new BinaryWriter(output);
            this.Serialize(bwriter);
            output.Seek(0L, SeekOrigin.Begin);
            byte[] array = new byte[output.Length];
            output.Read(array, 0, (int)output.Length);
            output.Close();
            return array;
        }

        /// <summary>
        /// Represents one file-name entry: a NUL-terminated UTF-8 name followed by three
        /// single-byte fields.
        /// </summary>
        public sealed class FileName : IElfFormatData
        {
            public FileName()
            {
                this.Initialization();
            }

            public int Length
            {
                get
                {
                    // The 4 counts the NUL terminator and the three one-byte fields after the
                    // name, so "ab" gives 6.
                    return 4 + Encoding.UTF8.GetByteCount(this.Name);
                }
            }

            public string Name { get; set; }

            public byte IncDirIdx { get; set; }

            public byte TimeOfLastModification { get; set; }

            public byte FileLength { get; set; }

            public void Serialize(BinaryWriter bwriter)
            {
                bwriter.Write(Encoding.UTF8.GetBytes(Name));
                bwriter.Write((byte)0);
                bwriter.Write(IncDirIdx);
                bwriter.Write(TimeOfLastModification);
                bwriter.Write(FileLength);
            }

            public void Load(BinaryReader reader)
            {
                var buffer = reader.ReadByte();
                var list = new List<byte>();
                while (buffer != 0)
                {
                    list.Add(buffer);
                    buffer = reader.ReadByte();
                }
                this.Name = Encoding.UTF8.GetString(list.ToArray());
                this.IncDirIdx = reader.ReadByte();
                this.TimeOfLastModification = reader.ReadByte();
                this.FileLength = reader.ReadByte();
            }

            public void Initialization()
            {
                this.FileLength = 0;
                this.TimeOfLastModification = 0;
                this.IncDirIdx = 0;
                this.Name = string.Empty;
            }

            public override string ToString()
            {
                return this.Name;
            }
        }
    }
}
