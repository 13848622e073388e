/*
 * Encodes source locations into DWARF line-number program bytes with shadow address, file and line
 * registers, so each call emits only deltas and the returned arrays must be written in call order.
 * Unlike the first encoder, it emits the custom extended operations that the reader's macro, tag
 * and user-data actions decode. It also writes DW_LNS_copy when the adjustments have already
 * reached the target row. Each macro name is defined in the stream once, on first use, and is
 * referred to by index afterwards.
 */
namespace Quaneno.ElfFormat.DwarfFormat
{
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text;
    using Quaneno.Core;


    internal class LineNumPrgGen2 : IDwarfLineTableEncoder
    {
        /// <summary>
        /// Maps each full macro name to the index given when its definition was emitted. Indexes
        /// count up from 0 in the order the definitions appear in the stream.
        /// </summary>
        private readonly Dictionary<string, int> MacroNameIndexMap = new Dictionary<string, int>();
        private int _address = 0;
        private int _currentMacroNameIndex = 0;
        private int _file = 1;
        private int _line = 1;
        public LineNumPrgHeader Header { get; set; }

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

        public byte[] AddLineNumber(int targetFileIdx, int targetLine, int targetAddress)
        {
            var opcodes = new List<byte>();

            // Write file name if needed.
            AdjustFile(targetFileIdx, opcodes);

            // Write adjust address if 
            //   - negative address
            //   - positive address and over special opcode
            AdjustAddressForSpecialCode(targetAddress, opcodes);
            
            // Write line if over
            AdjustLineForSpecialCode(targetLine, opcodes);

            // This is reached when the adjustments already moved every register to the target, or
            // nothing changed. For example, an address delta of 25 is taken by advance_pc and a
            // line delta of 40 by advance_line, and copy then appends the row in one byte.
            if (targetFileIdx == _file && targetLine == _line && targetAddress == _address)
            {
                // NYASM-1127: DWARF debug much larger than linkmap
                // Replace useless line number to DW_LNS_copy for reduce size.
                opcodes.Add((byte)DwarfStandardOpecode.DW_LNS_copy);
            }
            else
            {
                AddSpecialOpcode(targetLine, targetAddress, opcodes);
            }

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
            int value = targetAddress - this._address;
            this.AdvancePC(value, opcodes);
        }

        public byte[] AdvancePC(int value)
        {
            var opcodes = new List<byte>();
            this.AdvancePC(value, opcodes);
            return opcodes.ToArray();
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
            var opcodes = new List<byte>();

            // Resolving the index first may append the name definition, so it comes before the
            // enter operation that refers to it. For example, index 200 encodes as two ULEB128
            // bytes, which gives a length byte of 3.
            var macroNameIndex = LEB128.EncodeUnsigned(this.GetOrAddMacroNameIndex(opcodes, macroName));

            opcodes.Add((byte)0);
            opcodes.Add((byte)(1 + macroNameIndex.Count));
            opcodes.Add((byte)NyasmDwarfExtendedOpecode.DW_LNE_miviria_macro_enter);
            opcodes.AddRange(macroNameIndex);
            
            return opcodes.ToArray();
        }

        public byte[] MacroLeave(int currentAddress)
        {
            var opcodes = new List<byte>();

            // A non-negative address is reached with advance_pc first, so the leave operation
            // lands at that address; -1 skips the move.
            if (currentAddress > -1)
            {
                this.AdjustAddress(currentAddress, opcodes);
            }

            opcodes.Add((byte)0);
            opcodes.Add((byte)1);
            opcodes.Add((byte)NyasmDwarfExtendedOpecode.DW_LNE_miviria_macro_leave);
            return opcodes.ToArray();
        }

        public byte[] MoveTextLocation(int targetFileIdx, int targetLine)
        {
            var opcodes = new List<byte>();

            // Write file name if needed.
            AdjustFile(targetFileIdx, opcodes);

            // Write line if needed.
            AdjustLine(targetLine, opcodes);

            return opcodes.ToArray();
        }

        public byte[] SetAddress(int addr)
        {
            var opcodes = new List<byte>();

            // Security relocation model
            opcodes.Add((byte)0);
            opcodes.Add(5);
            opcodes.Add((byte)DwarfExtendedOpecode.DW_LNE_set_address);
            opcodes.Add((byte)addr);
            opcodes.Add((byte)(addr >> 8));
            opcodes.Add((byte)(addr >> 16));
            opcodes.Add((byte)(addr >> 24));

            _address = addr;
            return opcodes.ToArray();
        }

        /// <summary>
        /// Size 2 covers the sub-opcode and the tag byte, which leaves the single operand byte the
        /// tag handler accepts once the reader subtracts the sub-opcode.
        /// </summary>
        public byte[] SetTagForNextInst(NyasmLineNumberTag tag)
        {
            return new byte[]
            {
                0,  // Extended opcode =>
                2,  //   Size 2
                0x86, //   MIVIRIA:add_tag
                (byte)tag
            };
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
            // unit_length excludes its own 4 bytes, which Length already counts along with version
            // and header_length.
            this.Header.UnitLength = Length + dataSize - 4;
            this.Header.Serialize(bwriter);
        }

        private void AddSpecialOpcode(int aline, int aaddr, List<byte> opcodes)
        {
            int aline1 = aline - _line;
            int aaddr1 = aaddr - _address;

            // With line base -2, range 12, opcode base 13 and minimum length 1, a line delta of 0
            // and an address delta of 5 give 2 + 60 + 13 = 75.
            int op = (aline1 - Header.LineBase)
                + (Header.LineRange * aaddr1) / Header.MinimumInstructionLength 
                + Header.OpcodeBase;

            opcodes.Add((byte)op);
            _line = aline;
            _address = aaddr;
        }

        private void AdjustAddressForSpecialCode(int targetAddress, List<byte> opcodes)
        {
            int value = targetAddress - _address;

            // The check uses value + 1 as a safety margin; a negative delta is never advanced,
            // since advance_pc operands are unsigned, so the address is set directly instead.
            bool overSpecialOpcode = (value + 1) * Header.LineRange + Header.OpcodeBase > 255;
            // Under the default header, deltas 0 to 19 fit a special opcode ((19+1)*12+13 = 253).
            // From 20 the address is advanced first, which leaves a zero address delta.
            if (overSpecialOpcode && value >= 0)
            {
                AdjustAddress(targetAddress, opcodes);
            }
            else if (value < 0)
            {
                opcodes.AddRange(SetAddress(targetAddress));
            }
        }

        private void AdjustFile(int afile, List<byte> opcodes)
        {
            if (_file == afile)
            {
                return;
            }

            opcodes.Add((byte)DwarfStandardOpecode.DW_LNS_set_file);
            opcodes.AddRange(LEB128.Encode(afile));
            _file = afile;
        }

        private void AdjustLine(int targetLine, List<byte> opcodes)
        {
            // always advance (unsigned) line number
            int aline1 = targetLine - _line;

            // This is emitted even for a zero delta, so MoveTextLocation always writes at least
            // the opcode and one operand byte.
            opcodes.Add((byte)DwarfStandardOpecode.DW_LNS_advance_line);
            opcodes.AddRange(LEB128.Encode(aline1));
            
            _line = targetLine;
        }

        private void AdjustLineForSpecialCode(int targetLine, List<byte> opcodes)
        {
            // over plus opcode.
            int wantChangeDiv = targetLine - _line;
            // Under the default header, deltas from -2 to 9 are left for the special opcode.
            if (wantChangeDiv < Header.LineRange + Header.LineBase && wantChangeDiv >= Header.LineBase)
            {
                return;
            }

            AdjustLine(targetLine, opcodes);
        }

        private void AdvancePC(int value, List<byte> opcodes)
        {
            if (value == 0)
            {
                return;
            }

            // The operand is the delta in instruction-length units, while the shadow address
            // advances by the full delta.
            opcodes.Add((byte)DwarfStandardOpecode.DW_LNS_advance_pc);
            LEB128.EncodeUnsigned(value / Header.MinimumInstructionLength, opcodes);

            _address += value;
        }

        private int GetOrAddMacroNameIndex(List<byte> opcodes, string macroName)
        {
            int index;
            if (MacroNameIndexMap.TryGetValue(macroName, out index))
            {
                return index;
            }

            var macroNameEncoding = Encoding.UTF8.GetBytes(macroName);
            // Longer names keep only their first 100 UTF-8 bytes, so the length byte stays at most
            // 101. The map still keys on the full name, so two names sharing a 100-byte prefix get
            // separate indexes.
            if (macroNameEncoding.Length > 100)
            {
                // DW_LNE_miviria_macro_name:length is maximum 100 bytes.
                var truncateMacroName = new byte[100];
                System.Array.Copy(macroNameEncoding, 0, truncateMacroName, 0, 100);
                macroNameEncoding = truncateMacroName;
            }

            opcodes.Add((byte)0);
            opcodes.Add((byte)(1 + macroNameEncoding.Length));
            opcodes.Add((byte)NyasmDwarfExtendedOpecode.DW_LNE_miviria_macro_name);
            opcodes.AddRange(macroNameEncoding);

            // The index is recorded only after the definition bytes are added, so a repeated name
            // reuses it without emitting another definition.
            this.MacroNameIndexMap[macroName] = index = this._currentMacroNameIndex;
            ++this._currentMacroNameIndex;

            return index;
        }
    }
}
