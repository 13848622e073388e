/*
 * Encodes source locations into DWARF line-number program bytes, keeping its own copy of the state
 * machine's address, file and line so that each call emits only deltas from the previous row. Each
 * public method returns the bytes for one step and updates those shadow registers, so the arrays
 * must be written in call order for a reader to rebuild the same rows. Header supplies the
 * special-opcode parameters and must be set before any opcode is built. The macro and tag methods
 * emit nothing here.
 */
namespace Quaneno.ElfFormat.DwarfFormat
{
    using System.Collections.Generic;
    using System.IO;
    using Quaneno.Core;


    internal class LineNumPrgGen : IDwarfLineTableEncoder
    {
        private int _address = 0;
        private int _file = 1;
        private int _line = 1;
        public LineNumPrgHeader Header { get; set; }

        /// <summary>
        /// Counts the bytes from the start of the unit to the end of the header: unit_length (4),
        /// version (2) and header_length (4), plus the header_length value itself.
        /// </summary>
        private int Length
        {
            get
            {
                return this.Header.HeaderLength + 4 + 2 + 4;
            }
        }

        public void AddFile(string name)
        {
            Header.AddFile(name);
        }

        /// <summary>
        /// The adjustments run first because a special opcode can only express a line delta within
        /// the header's window and a small address delta; whatever they cover is removed from the
        /// deltas left for the special opcode. A row is emitted even when nothing changed, as a
        /// special opcode with both deltas 0 (15 with the default header).
        /// </summary>
        public byte[] AddLineNumber(int afile, int aline, int aaddr)
        {
            List<byte> opcodes = new List<byte>();

            this.AdjFile(afile, opcodes);
            this.AdjAddr(aaddr, opcodes);
            this.AdjLine(aline, opcodes);
            this.AddSpecialOpcode(aline, aaddr, opcodes);  

            return opcodes.ToArray();
        }

        /// <summary>
        /// Writes an extended set_address with a zero 4-byte operand, and the shadow address
        /// restarts at 0 to match.
        /// </summary>
        public byte[] AddRelocPoint()
        {
            var opcodes = new List<byte>
            {
                0,
                5,
                2
            };
            for (int i = 0; i < 4; i++)
            {
                opcodes.Add((byte)0);
            }

            _address = 0;
            return opcodes.ToArray();
        }

        public void AdjustAddress(int targetAddress, List<byte> opcodes)
        {
            int aaddr = targetAddress - this._address;
            opcodes.AddRange(this.AdvancePC(aaddr));
        }

        /// <summary>
        /// The operand is the delta divided by MinimumInstructionLength, while the shadow address
        /// grows by the whole delta; a zero delta emits nothing.
        /// </summary>
        public byte[] AdvancePC(int value)
        {
            if (value == 0)
            {
                return new byte[0];
            }

            List<byte> list = new List<byte>
            {
                2
            };
            list.AddRange(LEB128.EncodeUnsigned(value / this.Header.MinimumInstructionLength));
            this._address += value;
            return list.ToArray();
        }

        public byte[] End()
        {
            return new List<byte>
            {
                0,
                1,
                1
            }.ToArray();
        }

        public byte[] MacroEnter(string macroName)
        {
            return new byte[0];
        }

        public byte[] MacroLeave(int currentAddress)
        {
            return new byte[0];
        }

        public byte[] MoveTextLocation(int afile, int aline)
        {
            var opcodes = new List<byte>();

            // Write file name if needed
            this.AdjFile(afile, opcodes);

            // advance_line is written even for a delta of 0, which encodes as the opcode followed
            // by 0x00.
            int value = aline - _line;

            opcodes.Add((byte)DwarfStandardOpecode.DW_LNS_advance_line);
            opcodes.AddRange(LEB128.Encode(value));
            _line = aline;

            return opcodes.ToArray();
        }

        public byte[] SetAddress(int addr)
        {
            var list = new List<byte>();

            // Security relocation model
            list.Add((byte)0);
            list.Add(5);
            list.Add((byte)DwarfExtendedOpecode.DW_LNE_set_address);
            list.Add((byte)addr);
            list.Add((byte)(addr >> 8));
            list.Add((byte)(addr >> 16));
            list.Add((byte)(addr >> 24));

            _address = addr;
            return list.ToArray();
        }

        public byte[] SetTagForNextInst(NyasmLineNumberTag tag)
        {
            return new byte[0];
        }

        public byte[] UserDataBegin()
        {
            return new List<byte>
            {
                0,
                1,
                0x81
            }.ToArray();
        }

        public byte[] UserDataEnd()
        {
            return new List<byte>
            {
                0,
                1,
                0x82
            }.ToArray();
        }

        public void WriteBinary(BinaryWriter bwriter, int dataSize)
        {
            // unit_length excludes its own 4 bytes. For example, HeaderLength 30 with 100 opcode
            // bytes gives 40 + 100 - 4 = 136; only the header is written by this method.
            this.Header.UnitLength = Length + dataSize - 4;
            this.Header.Serialize(bwriter);
        }

        private void AddSpecialOpcode(int aline, int aaddr, List<byte> opcodes)
        {
            int aline1 = aline - _line;
            int aaddr1 = aaddr - _address;

            // Worked example with line base -2, range 12, opcode base 13 and minimum length 1: a
            // line delta of 3 and an address delta of 4 give (3 + 2) + 48 + 13 = 66.
            int od = aline1 - Header.LineBase
                + Header.LineRange * aaddr1 / Header.MinimumInstructionLength + Header.OpcodeBase;

            opcodes.Add((byte)od);
            _line = aline;
            _address = aaddr;
        }

        private void AdjAddr(int aaddr, List<byte> opcodes)
        {
            int aaddr1 = aaddr - _address;

            // Same headroom test as the special-opcode formula; negative deltas are set directly,
            // since advance_pc operands are unsigned.
            bool cross = (aaddr1 + 1) * Header.LineRange + Header.OpcodeBase > 255;
            // With range 12 and base 13 the test is false for deltas up to 19 (20*12+13 = 253) and
            // true from 20. From 20 the delta goes through advance_pc, so the special opcode then
            // sees a zero address delta.
            if (cross && aaddr1 >= 0)
            {
                opcodes.Add((byte)DwarfStandardOpecode.DW_LNS_advance_pc);
                opcodes.AddRange(LEB128.EncodeUnsigned(aaddr1 / Header.MinimumInstructionLength));

                _address = aaddr;
            }
            else if (aaddr1 < 0)
            {
                opcodes.AddRange(this.SetAddress(aaddr));
            }
        }

        private void AdjFile(int afile, List<byte> opcodes)
        {
            if (_file == afile)
            {
                return;
            }

            opcodes.Add((byte)DwarfStandardOpecode.DW_LNS_set_file);
            opcodes.AddRange(LEB128.Encode(afile));
            _file = afile;
        }

        private void AdjLine(int aline, List<byte> opcodes)
        {
            int aline1 = aline - _line;
            // Deltas from LineBase to LineBase + LineRange - 1 (-2 to 9 by default) are left for
            // the special opcode to express.
            if (aline1 < Header.LineRange + Header.LineBase && aline1 >= Header.LineBase)
            {
                return;
            }
            opcodes.Add((byte)DwarfStandardOpecode.DW_LNS_advance_line);
            opcodes.AddRange(LEB128.Encode(aline1));
            _line = aline;
        }
    }
}
