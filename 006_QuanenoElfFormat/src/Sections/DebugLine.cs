/*
 * Produces and reads the DWARF line-number section. Writing goes through the
 * IDebugLineNumberTableWriter members, which ask a version-specific encoder for opcode bytes and
 * append them to one buffer while tracking the current code address in _iPc. Each set-address
 * opcode that needs a symbol is remembered with its buffer position, and Close turns those
 * positions into relocations using the header length. GetBytes appends the end sequence, puts the
 * header before the opcodes and patches in the unit length. Reading decodes stored bytes into line
 * tables.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Quaneno.Core;
using Quaneno.ElfFormat.DwarfFormat;
using Quaneno.Util;

namespace Quaneno.ElfFormat.Sections
{
    public class DebugLine : Section, IDebugLineNumberTableWriter
    {
        /// <summary>
        /// Version 2 selects LineNumPrgGen2 and version 1 LineNumPrgGen; any other value throws.
        /// The encoder shares _lineHeader, so files it records end up in the header that GetBytes
        /// writes.
        /// </summary>
        public DebugLine(int formatVersion)
        {
            if (formatVersion == 2)
                _dwarfGen = new LineNumPrgGen2();
            else if (formatVersion == 1)
                _dwarfGen = new LineNumPrgGen();
            else
                throw new ArgumentException("the format version only supported 1 and 2.");

            Name = SectionName.DebugLine.GetDescription();
            Header.Type = ElfSectionType.SHT_PROGBITS;

            _iPc = 0;

            _lineHeader = new LineNumPrgHeader();
            _dwarfGen.Header = _lineHeader;
        }

        /// <summary>
        /// Used on the loading path. The encoder and header stay unset, so only LoadBytes and the
        /// reading members fit a section built this way.
        /// </summary>
        internal DebugLine(Core.SectionHeader head) : base(head)
        {
        }
        void IDebugLineNumberTableWriter.Add(int file, int line, int codeLength)
        {
            _opcodes.AddRange(_dwarfGen.AddLineNumber(file, line, _iPc));
            _iPc += codeLength;
        }

        void IDebugLineNumberTableWriter.AddFile(string name)
        {
            _dwarfGen.AddFile(name);
        }

        /// <summary>
        /// Starts the new section's code at address 0 and records a relocation against that
        /// section's symbol for the address operand just emitted.
        /// </summary>
        void IDebugLineNumberTableWriter.AddSection(ISection sec)
        {
            _iPc = 0;
            _opcodes.AddRange(_dwarfGen.AddRelocPoint());
            // DWARF2: DW_LNE_set_address provide preset 4 byte zero data.
            // DWARF3: DW_LNE_set_address with a 1 byte offset.
            int reloc_pos = _opcodes.Count - 4;

            // The stored position is relative to the opcode buffer, not the section; Close shifts
            // it past the header.
            relocList.Add(new Tuple<int, int>(reloc_pos, sec.SymIdx));
        }

        void IDebugLineNumberTableWriter.AdvancePc(int length)
        {
            _opcodes.AddRange(_dwarfGen.AdvancePC(length));
            _iPc += length;
        }

        /// <summary>
        /// Does nothing without a relocation section. Each stored position is shifted by the header
        /// bytes before the opcodes. These are 4 for unit length, 2 for version and 4 for header
        /// length, making 10, plus HeaderLength, which counts the rest of the header. For example,
        /// position 7 with HeaderLength 30 becomes section offset 47.
        /// </summary>
        void IDebugLineNumberTableWriter.Close()
        {
            if (_relSect == null) return;

            foreach (var node in relocList)
            {
                int reloc_pos = node.Item1 + _dwarfGen.Header.HeaderLength + 10;
                _relSect.Add(reloc_pos, node.Item2, I386RelocationType.R_386_32);
            }
        }

        /// <summary>
        /// Runs its body only once: the end sequence is appended and the bytes are cached, so
        /// writer calls made afterwards are not reflected.
        /// </summary>
        public override byte[] GetBytes()
        {
            if (_data != null)
                return _data;

            List<byte> buffer = new List<byte>();
            _opcodes.AddRange(_dwarfGen.End());

            buffer.AddRange(_lineHeader.GetBytes());
            buffer.AddRange(_opcodes);

            // The first four bytes hold the unit length, which excludes those four bytes
            // themselves, written little-endian. For a 120-byte buffer, the value 116 is stored as
            // 0x74, 0, 0, 0.
            int totalLength = buffer.Count;
            totalLength -= 4;
            buffer[0] = (byte)totalLength;
            buffer[1] = (byte)(totalLength >> 8);
            buffer[2] = (byte)(totalLength >> 16);
            buffer[3] = (byte)(totalLength >> 24);

            _data = buffer.ToArray();
            return _data;
        }

        public LineNumTable2 GetLineNumberTable(IDwarfDebugVerboseOutput verbose = null)
        {
            return GetLineNumberTable(_data, verbose);
        }

        /// <summary>
        /// Decodes units back to back into one reader until the stream is exhausted, then returns
        /// that reader's table.
        /// </summary>
        public static LineNumTable2 GetLineNumberTable(byte[] data, IDwarfDebugVerboseOutput verbose = null)
        {
            var lineReader = new LineNumReader2();
            using (var stm = new MemoryStream(data))
            using (var br = new BinaryReader(stm))
            {
                while (stm.Position < stm.Length)
                {
                    lineReader.Decode(br, verbose);
                }
            }

            return lineReader.LineNumberTable;
        }

        [Obsolete("為響應碳排減量，友善對待北極熊。自2018.12.24開始請停止使用本API，並改用GetLineNumberTable()。")]
        public LineNumTable[] GetLineNumberTableList()
        {
            // Collects the reader's table after each unit, giving one array entry per decoded
            // unit.
            LineNumReader lineReader = new LineNumReader();
            MemoryStream stm = new MemoryStream(_data);
            BinaryReader br = new BinaryReader(stm);
            List<LineNumTable> tableList = new List<LineNumTable>();


            while (stm.Position < stm.Length)
            {
                lineReader.Decode(br, null);
                tableList.Add(lineReader.LineNumberTable);
            }

            return tableList.ToArray();
        }


        void IDebugLineNumberTableWriter.MacroEnter(int file, int line, string macroName)
        {
            _opcodes.AddRange(_dwarfGen.MoveTextLocation(file, line));
            _opcodes.AddRange(_dwarfGen.MacroEnter(macroName));
        }

        void IDebugLineNumberTableWriter.MacroLeave()
        {
            _opcodes.AddRange(_dwarfGen.MacroLeave(_iPc));
        }

        void IDebugLineNumberTableWriter.MoveTextLocation(int file, int line)
        {
            _opcodes.AddRange(_dwarfGen.MoveTextLocation(file, line));
        }

        /// <summary>
        /// Moves the tracked address to addr before emitting. A relocation is recorded only when
        /// sym_idx is positive, and it points at the last four bytes just appended.
        /// </summary>
        void IDebugLineNumberTableWriter.SetAddress(int addr, int sym_idx)
        {
            _iPc = addr;

            _opcodes.AddRange(_dwarfGen.SetAddress(addr));

            // DWARF2: DW_LNE_set_address provide preset 4 byte zero data.
            // DWARF3: DW_LNE_set_address with a 1 byte offset.
            if (sym_idx > 0)
            {
                int reloc_pos = _opcodes.Count - 4;

                relocList.Add(new Tuple<int, int>(reloc_pos, sym_idx));
            }
        }

        public void SetRelSection(RelocSection sec)
        {
            _relSect = sec;
            _relSect.SetRelocSect(this);
        }

        void IDebugLineNumberTableWriter.SetTagForNextInst(NyasmLineNumberTag tag)
        {
            _opcodes.AddRange(_dwarfGen.SetTagForNextInst(tag));
        }

        /// <summary>
        /// Lets the encoder bring its address up to _iPc, given the opcode buffer, before the
        /// user-data opcodes are appended.
        /// </summary>
        void IDebugLineNumberTableWriter.UserDataBegin()
        {
            _dwarfGen.AdjustAddress(_iPc, _opcodes);
            _opcodes.AddRange(_dwarfGen.UserDataBegin());
        }

        void IDebugLineNumberTableWriter.UserDataEnd()
        {
            _opcodes.AddRange(_dwarfGen.UserDataEnd());
        }

        public override void LoadBytes(byte[] data)
        {
            _data = data;
        }

        /// <summary>
        /// Chosen by format version in the public constructor; every opcode byte in the buffer
        /// comes from it.
        /// </summary>
        readonly IDwarfLineTableEncoder _dwarfGen;
        readonly LineNumPrgHeader _lineHeader;

        readonly List<byte> _opcodes = new List<byte>();
        byte[] _data;

        int _iPc;
        RelocSection _relSect;
        /// <summary>
        /// Pairs of opcode-buffer position and symbol index, waiting for Close to turn them into
        /// relocations.
        /// </summary>
        List<Tuple<int, int>> relocList = new List<Tuple<int, int>>();
    }
}
