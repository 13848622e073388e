/*
 * Decodes one DWARF line number program from a binary stream into rows of address, file name and
 * line. Decode resets the shared decoding state, loads the program header, and then reads one
 * opcode byte at a time, sending each to an extended, special or standard handler. Handlers change
 * the shared state and may end the loop by clearing its Reading flag. Special opcodes are where
 * rows are emitted, and the collected rows and macro entries are appended to LineNumberTable at
 * the end. The state is cleared on every call but LineNumberTable is not, so repeated calls
 * accumulate results.
 */
using Quaneno.ElfFormat.Sections;
using System.Collections.Generic;
using System.IO;

namespace Quaneno.ElfFormat.DwarfFormat
{
    internal class LineNumReader2
    {
        /// <summary>
        /// The handler tables are built once in the constructor and reused by every Decode call. An
        /// opcode missing from them is skipped rather than treated as an error.
        /// </summary>
        readonly Dictionary<byte, ILineNumberActionExt> _extendedCodeMap;
        readonly Dictionary<byte, ILineNumberAction> _standardCodeMap;
        readonly LineNumberSpecial _special = new LineNumberSpecial();
        /// <summary>
        /// Shared by every handler and cleared at the start of each Decode.
        /// </summary>
        readonly LineNumberState _state = new LineNumberState();
        /// <summary>
        /// Collects results from all Decode calls on this reader.
        /// </summary>
        public readonly LineNumTable2 LineNumberTable = new LineNumTable2();

        public LineNumReader2()
        {
            _standardCodeMap = new Dictionary<byte, ILineNumberAction>
            {
                {(byte)LNS.Copy, new LineNumStdCopyV2()},
                {(byte) LNS.AdvancePC, new LineNumStdAdvancePc()},
                {(byte) LNS.AdvanceLine, new LineNumStdAdvanceLine()},
                {(byte) LNS.SetFile, new LineNumStdSetFile()},
                {(byte) LNS.SetColumn, new LineNumStdSetColumn()},
                {(byte) LNS.NegateStmt, new LineNumStdNegateStmt()},
                {(byte) LNS.SetBasicBlock, new LineNumStdSetBasicBlock()},
                {(byte) LNS.ConstAddPC, new LineNumStdConstAddPc()},
                {(byte) LNS.FixedAdvancePC, new LineNumStdFixedAdvancePc()},
                {(byte) LNS.SetPrologueEnd, new LineNumStdSetProLogueEnd()},
                {(byte) LNS.SetEpilogueBegin, new LineNumStdSetEpilogueBegin()},
                {(byte) LNS.SetISA, new LineNumStdSetIsa()},
            };
            _extendedCodeMap = new Dictionary<byte, ILineNumberActionExt>
            {
                {(byte) LEX.EndSequence, new LineNumExtEndSequence()},
                {(byte) LEX.SetAddress, new LineNumExtSetAddress()},
                {(byte) LEX.DefineFile, new LineNumExtDefineFile()},
                {(byte) LEX.SetDescriminator, new LineNumExtSetDiscriminator()},
                {(byte)LEX.MiviriaUserDataBegin, new LineMiviriaUserDataBegin()},
                {(byte)LEX.MiviriaUserDataEndV2, new LineMiviriaUserDataEndV2()},
                {(byte)LEX.MiviriaMacroName, new LineMiviriaMacroName()},
                {(byte)LEX.MiviriaMacroEnter, new LineMiviriaMacroEnter()},
                {(byte)LEX.MiviriaMacroLeave, new LineMiviriaMacroLeave()},
                {(byte)LEX.MiviriaAddrTag, new LineMiviriaAddrTag()}
            };
        }

        public void Decode(BinaryReader reader, IDwarfDebugVerboseOutput verbose)
        {
            // A null output is replaced with a NullDwarfDebugVerboseOutput so handlers never
            // receive null.
            if (verbose == null)
            {
                verbose = new NullDwarfDebugVerboseOutput();
            }
            _state.Clear();
            _state.Reading = true;
            _state.VerboseOutput = verbose;
            var end = (int) reader.BaseStream.Position + 4;
            _state.Header.Load(reader, verbose);
            var codeBegin = reader.BaseStream.Position;
            verbose.Verbose("spliter", "DWARF line number command detail:");
            while ((_state.Reading))
            {
                verbose.Verbose("addr", "<{0:x}>", reader.BaseStream.Position);
                // Opcode 0 starts an extended opcode, values from OpcodeBase up are special
                // opcodes, and the rest are standard. With OpcodeBase 13, code 12 is standard and
                // code 13 is special.
                var code = reader.ReadByte();
                if (code == 0)
                {
                    //Extended Code
                    DecodeExtendedCode(reader);
                }
                else if (code >= _state.Header.OpcodeBase)
                {
                    //Special Opcode
                    DecodeSpecialCode(code);
                }
                else
                {
                    //Standard Opcode
                    DecodeStandardCode(reader, code);
                }
            }
            // Copied only after the loop ends, so an exception partway through the program leaves
            // LineNumberTable unchanged.
            LineNumberTable.LineList.AddRange(_state.LineNumTableV2.LineList);
            LineNumberTable.MacroList.AddRange(_state.LineNumTableV2.MacroList);
        }

        void DecodeExtendedCode(BinaryReader reader)
        {
            // The length byte counts the sub-opcode too, so a length of 5 leaves subLen 4 operand
            // bytes after the sub-opcode.
            var subLen = reader.ReadByte() - 1; //扣掉已經讀到的Extend Code (1 byte)
            var subCode = reader.ReadByte();

            _state.VerboseOutput.Verbose("cmd-type", "Extended 0x{0:x}", subCode);
            if (_extendedCodeMap.TryGetValue(subCode, out var ext))
            {
                ext.Execute(_state, reader, subLen);
            }
            else
            {
                // Skipping the operand bytes of an unknown sub-opcode keeps the stream aligned on
                // the next opcode.
                reader.BaseStream.Seek(subLen, SeekOrigin.Current);
            }
        }
        void DecodeSpecialCode(byte code)
        {
            _special.Execute(_state, code);
            // Rows are recorded only once an address has been set (Address is not -1) and only
            // outside user data.
            if (_state.Address != -1 && !_state.UserData)
            {
                var item = new LineNumTableItem2();
                item.Address = _state.Address;                
                // File numbers in the state are 1-based: file 2 reads FileNames[1], and file 0
                // falls back to index 0.
                var fileIndex = _state.File - 1;
                if (fileIndex < 0)
                    fileIndex = 0;
                item.FileName = _state.Header.FileNames[fileIndex].Name;
                item.Line = _state.Line;
                item.IsInstruction = true;
                if (_state.TagStack.Count > 0)
                    item.Tag = _state.TagStack.Pop();
                _state.LineNumTableV2.LineList.Add(item);
            }
            // Runs after every special opcode, even when no row was added.
            LineMiviriaMacroEnter.FixCurrentMacroStartAddress(_state);
        }
        void DecodeStandardCode(BinaryReader reader, byte code)
        {
            _state.VerboseOutput.Verbose("cmd-type", "Standard 0x{0:x}", code);
            if (_standardCodeMap.TryGetValue(code, out var action))
            {
                action.Execute(_state, reader);
            }
            else
            {
                // An unknown standard opcode is skipped by reading as many LEB128 operands as the
                // header lists for it, indexed by the opcode value itself.
                var paraCount = _state.Header.StandardOpcodeLengths[code];
                for (int i = 0; i < paraCount; i++)
                {
                    LEB128.Decode(reader);
                }
            }
        }
    }
}
