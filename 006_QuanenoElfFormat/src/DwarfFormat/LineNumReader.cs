/*
 * Decodes a DWARF line-number program into line-number tables by sending each opcode to an action
 * object that updates one shared LineNumberState. Decode clears that state, loads the header and
 * seeds the version-1 table with the header's file names, then reads opcodes until an action turns
 * Reading off. Extended sub-opcodes from 0x81 are custom operations for user data, macro names,
 * macros and tags. Special opcodes add rows to the version-1 table.
 */
namespace Quaneno.ElfFormat.DwarfFormat
{
    using System.Collections.Generic;
    using System.IO;


    internal class LineNumReader
    {
        private readonly Dictionary<byte, ILineNumberActionExt> _extendedCodeMap;
        private readonly Dictionary<byte, ILineNumberAction> _standardCodeMap;
        private LineNumberSpecial _special = new LineNumberSpecial();
        private LineNumberState _state = new LineNumberState();

        public LineNumReader()
        {
            _standardCodeMap = new Dictionary<byte, ILineNumberAction>
            {
                { 1, new LineNumStdCopyV1() },
                { 2, new LineNumStdAdvancePc() },
                { 3, new LineNumStdAdvanceLine() },
                { 4, new LineNumStdSetFile() },
                { 5, new LineNumStdSetColumn() },
                { 6, new LineNumStdNegateStmt() },
                { 7, new LineNumStdSetBasicBlock() },
                { 8, new LineNumStdConstAddPc() },
                { 9, new LineNumStdFixedAdvancePc() },
                { 10, new LineNumStdSetProLogueEnd() },
                { 11, new LineNumStdSetEpilogueBegin() },
                { 12, new LineNumStdSetIsa() }
            };
            
            _extendedCodeMap = new Dictionary<byte, ILineNumberActionExt>
            {
                { 1, new LineNumExtEndSequence() },
                { 2, new LineNumExtSetAddress() },
                { 3, new LineNumExtDefineFile() },
                { 4, new LineNumExtSetDiscriminator() },
                { 0x81, new LineMiviriaUserDataBegin() },
                { 0x82, new LineMiviriaUserDataEndV1() },
                { 0x83, new LineMiviriaMacroName() },
                { 0x84, new LineMiviriaMacroEnter() },
                { 0x85, new LineMiviriaMacroLeave() },
                { 0x86, new LineMiviriaAddrTag() }
            };
        }

        /// <summary>
        /// Gives the same total as the encoders' Length: the header plus the 10 bytes of
        /// unit_length, version and header_length.
        /// </summary>
        public int Length
        {
            get
            {
                return _state.Header.HeaderLength + 10;
            }
        }

        public LineNumTable LineNumberTable
        {
            get { return _state.LineNumTableV1; }
        }

        public void Decode(BinaryReader reader, IDwarfDebugVerboseOutput verbose)
        {
            // A null verbose sink is replaced by one that discards output, so actions can log
            // without checking.
            if (verbose == null)
            {
                verbose = new NullDwarfDebugVerboseOutput();
            }

            _state.Clear();
            _state.Reading = true;
            _state.VerboseOutput = verbose;

            _state.Header.Load(reader, verbose);
            foreach (var fileName in _state.Header.FileNames)
            {
                _state.LineNumTableV1.AddFile(fileName.Name);
            }

            while (_state.Reading)
            {
                byte opcode = reader.ReadByte();
                // Opcode 0 introduces an extended operation, values at or above OpcodeBase are
                // special opcodes, and 1 to OpcodeBase - 1 are standard ones.
                if (opcode == 0)
                {
                    DecodeExtendedCode(reader);
                }
                else if (opcode >= _state.Header.OpcodeBase)
                {
                    DecodeSpecialCode(opcode);
                }
                else
                {
                    DecodeStandardCode(reader, opcode);
                }
            }
        }

        private void DecodeExtendedCode(BinaryReader reader)
        {
            // The length byte counts the sub-opcode, so subtracting 1 leaves the operand byte
            // count each action receives. An unknown sub-opcode is skipped by that many bytes.
            int length = reader.ReadByte() - 1;
            byte subOpcode = reader.ReadByte();

            ILineNumberActionExt action;
            if(!_extendedCodeMap.TryGetValue(subOpcode, out action))
            {
                // Not support opcode
                var notSupported = length;
                reader.BaseStream.Seek(notSupported, SeekOrigin.Current);
                return;
            }

            action.Execute(_state, reader, length);
        }

        private void DecodeSpecialCode(byte code)
        {
            _special.Execute(_state, code);
            // A row is recorded only when an address has been set (Address is not -1) and no
            // user-data block is open.
            if (_state.Address != -1 && !_state.UserData)
            {
                _state.LineNumTableV1.Add(_state.Address, _state.File, _state.Line);
            }
        }

        private void DecodeStandardCode(BinaryReader reader, byte code)
        {
            ILineNumberAction action;
            if (_standardCodeMap.TryGetValue(code, out action))
            {
                action.Execute(_state, reader);
                return;
            }

            // A standard opcode with no registered action has its operands skipped as LEB128
            // values, with the count taken from the header's length table.
            int operands = _state.Header.StandardOpcodeLengths[code];
            for (int i = 0; i < operands; i++)
            {
                LEB128.Decode(reader);
            }
        }
    }
}
