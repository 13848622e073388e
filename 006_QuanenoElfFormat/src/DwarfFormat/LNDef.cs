/*
 * Implements each DWARF line-number program opcode as a small action class that changes a shared
 * LineNumberState. Standard opcodes read their operands from the BinaryReader, extended ones also
 * receive the extended length, and the special-opcode arithmetic lives in LineNumberSpecial. Copy
 * actions turn the current address, file and line into a row, either in a V1 table or as a
 * LineNumTableItem2 in the V2 list. The custom user-data opcodes mark address spans as data, and
 * the macro-name opcode collects names. An Address of -1 means no address is set yet: the advance
 * actions leave it at -1 and the copy actions skip it until set-address writes a real value.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Quaneno.ElfFormat.DwarfFormat {
    //
    // Line number action
    //
    internal class LineNumStdCopyV1 : ILineNumberAction {
        /// <summary>
        /// A row is added only once an address exists and outside a user-data span; a span is
        /// recorded later as one sized entry by LineMiviriaUserDataEndV1.
        /// </summary>
        public void Execute(LineNumberState state, System.IO.BinaryReader reader) {
            if (state.Address != -1 && state.UserData == false) {
                state.LineNumTableV1.Add(state.Address, state.File, state.Line); 

            }

            state.VerboseOutput.Verbose("cmd", "Copy addr=0x{0:x} line={1}", state.Address, state.Line);
        }
    }

    internal class LineNumStdCopyV2 : ILineNumberAction {
        /// <summary>
        /// Builds a row from the current registers and marks it as non-instruction while inside a
        /// user-data span. It then drops earlier rows that repeat this address before appending.
        /// </summary>
        public void Execute(LineNumberState state, System.IO.BinaryReader reader) {
            if (state.Address != -1) {
                var item = new LineNumTableItem2();
                item.Address = state.Address;
                var idx = state.File - 1;  // -1 because the index starts from 1
                if (idx < 0) idx = 0;    // hidden argument is missed in file entry list
                item.FileName = state.Header.FileNames[idx].Name;
                item.Line = state.Line;
                item.IsInstruction = state.UserData == false;

                // A pending tag is attached to this row and popped, so each tag labels only the
                // next row produced.
                if (state.TagStack.Count > 0) {
                    item.Tag = state.TagStack.Pop();
                }

                // Remove duplicate address entries
                var lastItem = state.LineNumTableV2.LineList.LastOrDefault();
                var removeReason = "";
                if (lastItem != null && lastItem.Address == item.Address) {
                    // Remove
                    state.LineNumTableV2.LineList.RemoveAt(state.LineNumTableV2.LineList.Count - 1);
                    removeReason = " (remove presious same line)";
                }
                // A second pattern: the previous row is 2 bytes past this address and the row
                // before it has exactly this address. Both are dropped and this row replaces them,
                // so rows 0x200 and 0x202 followed by a new 0x200 leave just the new 0x200. The
                // check only applies when the list already holds more than two rows.
                if (lastItem != null && lastItem.Address == item.Address + 2 && state.LineNumTableV2.LineList.Count > 2) {
                    // @note this happens in bf-matmul.elf or so, just remove it
                    var i = state.LineNumTableV2.LineList.Count - 2;
                    if (state.LineNumTableV2.LineList[i].Address == item.Address) {
                        // Remove
                        state.LineNumTableV2.LineList.RemoveRange(i, 2);
                        removeReason = " (remove presious 2 same line)";
                    }
                }

                state.LineNumTableV2.LineList.Add(item);

                LineMiviriaMacroEnter.FixCurrentMacroStartAddress(state);

                state.VerboseOutput.Verbose("cmd", "Copy, addr=0x{0:x}, line={1}{2}", state.Address, state.Line, removeReason);
            }
        }
    }
    
    internal class LineNumStdAdvancePc : ILineNumberAction {
        public void Execute(LineNumberState state, System.IO.BinaryReader reader) {
            // The unsigned LEB128 operand counts minimum-instruction-length units; with length 2
            // and operand 3 the address moves by 6. While no address is set, only the log shows
            // the distance.
            var opadv = LEB128.DecodeUnsigned(reader);
            if (state.Address != -1) {
                state.Address = state.Address + (int)opadv * state.Header.MinimumInstructionLength;
            }

            state.VerboseOutput.Verbose("cmd", "Advance PC by 0x{0:x} to 0x{1:x}", (int)opadv * state.Header.MinimumInstructionLength, state.Address);
        }
    }

    internal class LineNumStdAdvanceLine : ILineNumberAction {
        public void Execute(LineNumberState state, System.IO.BinaryReader reader) {
            var inc = LEB128.Decode(reader);
            state.Line = state.Line + inc;

            state.VerboseOutput.Verbose("cmd", "Advance Line by {0} to {1}", inc, state.Line);
        }
    }

    internal class LineNumStdSetFile : ILineNumberAction {
        public void Execute(LineNumberState state, System.IO.BinaryReader reader) {
            // File numbers from the program start at 1; the copy actions subtract 1 when they look
            // up FileNames.
            state.File = LEB128.DecodeUnsigned(reader);
            state.VerboseOutput.Verbose("cmd", "Set file to number={0}", state.File);
        }
    }

    internal class LineNumStdSetColumn : ILineNumberAction {
        public void Execute(LineNumberState state, System.IO.BinaryReader reader) {
            state.Column = LEB128.DecodeUnsigned(reader);
            state.VerboseOutput.Verbose("cmd", "Set column to {0}", state.Column);
        }
    }

    internal class LineNumStdNegateStmt : ILineNumberAction {
        public void Execute(LineNumberState state, System.IO.BinaryReader reader) {
            // Flips the flag instead of setting it, so two negate opcodes in a row cancel out.
            state.IsStmt = state.IsStmt == false;

            state.VerboseOutput.Verbose("cmd", "Set negate stmt to {0}", state.IsStmt);
        }
    }

    internal class LineNumStdSetBasicBlock : ILineNumberAction {
        public void Execute(LineNumberState state, System.IO.BinaryReader reader) {
            state.BasicBlock = true;

            state.VerboseOutput.Verbose("cmd", "Set basic block");
        }
    }

    internal class LineNumStdConstAddPc : ILineNumberAction {
        private LineNumberSpecial special = new LineNumberSpecial();

        public void Execute(LineNumberState state, System.IO.BinaryReader reader) {
            // Applies special opcode 255 and then restores the line, keeping only its address
            // step. With opcode base 13, line range 14 and minimum length 1, adjusted is 242 and
            // the address advances by 242 / 14 = 17.
            var savedLine = state.Line;
            special.Execute(state, 0xff);
            state.Line = savedLine;

            state.VerboseOutput.Verbose("cmd", "Const add PC to {0:x}", state.Address);
        }
    }

    internal class LineNumStdFixedAdvancePc : ILineNumberAction {
        public void Execute(LineNumberState state, System.IO.BinaryReader reader) {
            // Resets the op index. Reads a fixed two-byte operand (BinaryReader reads it
            // little-endian) and adds it unscaled, unlike advance_pc.
            state.OpIndex = 0;
            var opAdder = reader.ReadUInt16();

            if (state.Address != -1) {
                state.Address = state.Address + opAdder;
            }

            state.VerboseOutput.Verbose("cmd", "Fixed advance PC by 0x{0:x} to 0x{1:x}", opAdder, state.Address);
        }
    }

    internal class LineNumStdSetProLogueEnd : ILineNumberAction {
        public void Execute(LineNumberState state, System.IO.BinaryReader reader) {
            state.PrologueEnd = true;

            state.VerboseOutput.Verbose("cmd", "Set prologue end");
        }
    }

    internal class LineNumStdSetEpilogueBegin : ILineNumberAction {
        public void Execute(LineNumberState state, System.IO.BinaryReader reader) {
            state.EpilogueBegin = true;

            state.VerboseOutput.Verbose("cmd", "Set Epilogue begin");
        }
    }

    internal class LineNumStdSetIsa : ILineNumberAction {
        public void Execute(LineNumberState state, System.IO.BinaryReader reader) {
            state.Isa = LEB128.DecodeUnsigned(reader);

            state.VerboseOutput.Verbose("cmd", "Set ISA to {0}", state.Isa);
        }
    }

    internal class LineNumberSpecial
    {
        /// <summary>
        /// Splits the opcode's distance above OpcodeBase into an address step (quotient by
        /// LineRange, times MinimumInstructionLength) and a line step (LineBase plus the
        /// remainder). With OpcodeBase 13, LineBase -5, LineRange 14, length 1 and opcode 0x4b
        /// (75): adjusted is 62, the address moves 4 and the line moves -5 + 6 = +1. A LineRange of
        /// 0 makes the integer division throw DivideByZeroException.
        /// </summary>
        public void Execute(LineNumberState state, int data)
        {
            var adjusted = data - state.Header.OpcodeBase;
            var advPc = state.Header.MinimumInstructionLength * (adjusted / state.Header.LineRange);

            var addr = state.Address + advPc;
            var incLine = state.Header.LineBase + adjusted % state.Header.LineRange;
            var line = state.Line + incLine;

            // The line step is applied even while no address is set; only the address stays at -1.
            if (state.Address != -1) {
                state.Address = addr;
            }
            state.Line = line;

            state.VerboseOutput.Verbose("cmd", "Special 0x{0:x}, advance PC by 0x{1:x} to 0x{2:x}, advance Line by {3} to {4}", data,
                state.Header.MinimumInstructionLength * (adjusted / state.Header.LineRange), state.Address, incLine, state.Line);
        }
    }

    //
    // Line number extended ops
    //
    internal class LineNumExtEndSequence : ILineNumberActionExt {
        public void Execute(LineNumberState state, System.IO.BinaryReader reader, int length) {
            // Stops the reading loop by clearing Reading; the address, file and line are not reset
            // here.
            state.Reading = false;

            state.VerboseOutput.Verbose("cmd", "End sequence");
        }
    }

    internal class LineNumExtSetAddress : ILineNumberActionExt {
        public void Execute(LineNumberState state, System.IO.BinaryReader reader, int length) {
            // Builds the address little-endian from length bytes, so bytes 00 10 00 00 give
            // 0x1000.
            var adr = 0;
            for (var i = 0; i < length; i++) {
                adr |= (int)reader.ReadByte() << (8 * i);
            }
            state.Address = adr;

            state.VerboseOutput.Verbose("cmd", "Set Address to 0x{0:x}", state.Address);
        }
    }

    internal class LineNumExtDefineFile : ILineNumberActionExt {
        public void Execute(LineNumberState state, System.IO.BinaryReader reader, int length) {
            // The name ends at the first zero byte and never runs past length bytes; the directory
            // index is then read and discarded.
            List<byte> filename = new List<byte>();
            for (int i = 0; i < length; i++) {
                var c = reader.ReadByte();
                if (c == 0) break;
                filename.Add(c);
            }
            LEB128.Decode(reader); // Dir index

            var name = Encoding.UTF8.GetString(filename.ToArray());

            state.Header.AddFile(name);

            state.VerboseOutput.Verbose("cmd", "Define file {0}", name);
        }
    }

    internal class LineNumExtSetDiscriminator : ILineNumberActionExt
    {
        public void Execute(LineNumberState state, System.IO.BinaryReader reader, int length)
        {
            // Read as a signed LEB128 and only stored in the state; none of the copy actions here
            // put it in a row.
            state.Discriminator = LEB128.Decode(reader);
            state.VerboseOutput.Verbose("cmd", "Set discriminator {0}", state.Discriminator);
        }
    }

    //
    // (NY-Custom) User data begin
    //
    internal class LineMiviriaUserDataBegin : ILineNumberActionExt {
        public void Execute(LineNumberState state, System.IO.BinaryReader reader, int length) {
            // Opens a data span at the current address. Until a user-data end opcode, the V1 copy
            // skips rows and the V2 copy flags them as non-instruction.
            state.UserData = true;
            state.UserDataStart = state.Address;

            LineMiviriaMacroEnter.FixCurrentMacroStartAddress(state);

            state.VerboseOutput.Verbose("cmd", "(NY-Custom) User data begin");
        }
    }

    //
    // (NY-Custom) User data end V1
    //
    internal class LineMiviriaUserDataEndV1 : ILineNumberActionExt {
        public void Execute(LineNumberState state, System.IO.BinaryReader reader, int length) {
            // The span size is the address distance covered since the begin opcode: begin at 0x400
            // and end at 0x410 records 16 bytes at 0x400.
            var size = state.Address - state.UserDataStart;
            state.LineNumTableV1.AddUserData(state.UserDataStart, state.File, state.Line, size);
            state.UserData = false;
            state.UserDataStart = 0;

            state.VerboseOutput.Verbose("cmd", "(NY-Custom) User data end");
        }
    }

    //
    // (NY-Custom) User data end V2
    //
    internal class LineMiviriaUserDataEndV2 : ILineNumberActionExt {
        public void Execute(LineNumberState state, System.IO.BinaryReader reader, int length) {
            // Emits one data row for the whole span, starting at UserDataStart and sized to the
            // addresses passed since. It takes the file and line current at the end opcode and,
            // unlike the V2 copy, applies no address -1 test or duplicate removal.
            var item = new LineNumTableItem2();
            item.Address = state.UserDataStart;
            var idx = state.File - 1;  // -1 because the index starts from 1
            if (idx < 0) idx = 0;    // hidden argument is missed in file entry list
            item.FileName = state.Header.FileNames[idx].Name;
            item.Line = state.Line;
            item.IsInstruction = false;
            item.Size = state.Address - state.UserDataStart;

            if (state.TagStack.Count > 0) {
                item.Tag = state.TagStack.Pop();
            }

            state.LineNumTableV2.LineList.Add(item);

            LineMiviriaMacroEnter.FixCurrentMacroStartAddress(state);

            // Cleared only after the row is built, because the size and start above read
            // UserDataStart.
            state.UserData = false;
            state.UserDataStart = 0;

            state.VerboseOutput.Verbose("cmd", "(NY-Custom) User data end");
        }
    }

    //
    // (NY-Custom) Macro name
    //
    internal class LineMiviriaMacroName : ILineNumberActionExt {
        public void Execute(LineNumberState state, System.IO.BinaryReader reader, int length) {
            // Reads exactly length bytes as the name. Because the zero terminator is among them,
            // the stored string keeps a trailing '\0'. Names are indexed by insertion order, so
            // the first name gets index 0.
            var buf = new byte[length];
            reader.Read(buf, 0, length); // @note name is always zero-terminated
            var macroId = Encoding.UTF8.GetString(buf, 0, length);

            state.MacroNameList.Add(macroId);

            state.VerboseOutput.Verbose("cmd", "(NY-Custom) Define macro name idx={0} as {1}", state.MacroNameList.Count - 1, macroId);
        }
    }
}
