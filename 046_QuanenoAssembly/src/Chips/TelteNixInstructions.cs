/*
 * Turns parsed assembler instructions into machine bytes, using one class per addressing mode of
 * an 8-bit instruction set plus a separate RiscInstruction for word-oriented parts. Each mode
 * class fixes the instruction length, packs its opcode and operand into bytes, may check the
 * operand, and describes where a relocatable operand field sits. TelteNixInstructionSet stores
 * these objects by addressing mode and then by lower-cased mnemonic, so lookups ignore case.
 * TelteNixRelocInfo places the operand field directly after the one opcode byte, 8 or 16 bits
 * wide. RiscInstruction reads its layout from the first instruction of an InstructionMacro and
 * needs Ic assigned before CombineOpCode or a non-relocated Validate, because both read the ROM,
 * RAM and SFR data from it.
 */
using System;
using System.Collections.Generic;
using Quaneno.Assembly.Asm;

namespace Quaneno.Assembly.Chips
{
    /// <summary>
    /// Three-byte form with a 16-bit address operand. Validate rejects addresses that fall inside a
    /// block listed in the MemGroup's NotImplMem.
    /// </summary>
    internal class TelteNixAbsoluteIndirectInstruction : ITelteNixInstruction
    {
        private readonly string mnemonic;
        private readonly int opcode;
        /// <summary>
        /// Source of the NotImplMem blocks checked by Validate. It is kept only for that check.
        /// </summary>
        private readonly MemGroup memGroup;

        internal TelteNixAbsoluteIndirectInstruction(string mnemonic, int opcode, MemGroup memGroup)
        {
            this.memGroup = memGroup;
            this.mnemonic = mnemonic;
            this.opcode = opcode;
        }

        #region ITelteNixInstruction メンバ

        public string Mnemonic
        {
            get { return mnemonic; }
        }

        public TelteNixAddressingMode AddressingMode
        {
            get { return TelteNixAddressingMode.ABSOLUTE_INDIRECT; }
        }

        public int InstructionLength
        {
            get { return 3; }
        }

        /// <summary>
        /// With hasRelocation false the operand is already a final address, so each NotImplMem
        /// block is tested. The first block that contains it adds W32804 with the address in hex
        /// (for example "0x1234") and returns false. With a relocation, the value is not checked
        /// and true is returned. parameters must hold at least one element when the check runs.
        /// </summary>
        public bool Validate(IErrorCollect ec, ISrcLoc loc, int[] parameters, bool hasRelocation)
        {
            if (!hasRelocation)
            {
                foreach (RamBlock block in memGroup.NotImplMem)
                {
                    if (block.Contains(parameters[0]))
                    {
                        ec.AddMessage(loc, MessageCode.W32804, String.Format("0x{0:X}", parameters[0]));
                        return false;
                    }
                }
            }

            return true;
        }

        public byte[] CombineOpCode(params int[] parameters)
        {
            // Opcode, then the operand low byte, then its high byte. With opcode 0xAB and operand
            // 0x1234 this gives {0xAB, 0x34, 0x12}. Bits above 16 are dropped.
            return new byte[]{(byte)opcode, (byte)(parameters[0] & 0xff), (byte)((parameters[0]>>8) & 0xff)};
        }

        public IRelocInfo GetRelocInfo(int operandIndex)
        {
            // Every call returns the same layout, whatever operandIndex is: a 2-byte (16-bit)
            // absolute field at text offset 1, directly after the opcode.
            return new TelteNixRelocInfo(2);
        }

        public int OpCode
        {
            get { return opcode; }
        }

        #endregion
    }

    /// <summary>
    /// Same encoding, length and NotImplMem check as the indirect form above. Only the reported
    /// addressing mode differs.
    /// </summary>
    internal class TelteNixAbsoluteInstruction : ITelteNixInstruction
    {
        private readonly string mnemonic;
        private readonly int opcode;
        private readonly MemGroup memGroup;

        internal TelteNixAbsoluteInstruction(string mnemonic, int opcode, MemGroup memGroup)
        {
            this.memGroup = memGroup;
            this.mnemonic = mnemonic;
            this.opcode = opcode;
        }

        #region ITelteNixInstruction メンバ

        public string Mnemonic
        {
            get { return mnemonic; }
        }

        public TelteNixAddressingMode AddressingMode
        {
            get { return TelteNixAddressingMode.ABSOLUTE; }
        }

        public int InstructionLength
        {
            get { return 3; }
        }

        /// <summary>
        /// The check is skipped when the operand is relocated, because its value is not final yet.
        /// Otherwise the first NotImplMem hit adds W32804 and fails.
        /// </summary>
        public bool Validate(IErrorCollect ec, ISrcLoc loc, int[] parameters, bool hasRelocation)
        {
            if (!hasRelocation)
            {
                foreach (RamBlock block in memGroup.NotImplMem)
                {
                    if (block.Contains(parameters[0]))
                    {
                        ec.AddMessage(loc, MessageCode.W32804, String.Format("0x{0:X}", parameters[0]));
                        return false;
                    }
                }
            }

            return true;
        }

        public byte[] CombineOpCode(params int[] parameters)
        {
            // The high byte is not masked, but the byte cast keeps only the low 8 bits, so the
            // result matches the other three-byte forms. For 0x12345 the shift gives 0x123, which
            // is stored as 0x23.
            return new byte[] { (byte)opcode, (byte)(parameters[0] & 0xff), (byte)(parameters[0] >> 8) };
        }

        public IRelocInfo GetRelocInfo(int operandIndex)
        {
            return new TelteNixRelocInfo(2);
        }

        public int OpCode
        {
            get { return opcode; }
        }

        #endregion
    }

    /// <summary>
    /// Three-byte form with a 16-bit little-endian operand. Unlike the plain absolute forms, it has
    /// no MemGroup and performs no address check.
    /// </summary>
    internal class TelteNixAbsoluteXIndexedIndirectInstruction : ITelteNixInstruction
    {
        private readonly string mnemonic;
        private readonly int opcode;

        public TelteNixAbsoluteXIndexedIndirectInstruction(string mnemonic, int opcode)
        {
            this.mnemonic = mnemonic;
            this.opcode = opcode;
        }

        #region ITelteNixInstruction メンバ

        public string Mnemonic
        {
            get { return mnemonic; }
        }

        public TelteNixAddressingMode AddressingMode
        {
            get { return TelteNixAddressingMode.ABSOLUTE_X_INDEXED_INDIRECT; }
        }

        public int InstructionLength
        {
            get { return 3; }
        }

        /// <summary>
        /// No address or range check for this mode, so any operand passes.
        /// </summary>
        public bool Validate(IErrorCollect ec, ISrcLoc loc, int[] parameters, bool hasRelocation)
        {
            return true;
        }

        public byte[] CombineOpCode(params int[] parameters)
        {
            return new byte[] { (byte)opcode, (byte)(parameters[0] & 0xff), (byte)((parameters[0] >> 8) & 0xff) };
        }

        public IRelocInfo GetRelocInfo(int operandIndex)
        {
            return new TelteNixRelocInfo(2);
        }

        public int OpCode
        {
            get { return opcode; }
        }

        #endregion
    }

    /// <summary>
    /// Same three-byte little-endian layout and 16-bit relocation as the other absolute forms, with
    /// no validation.
    /// </summary>
    internal class TelteNixAbsoluteXIndexedInstruction : ITelteNixInstruction
    {
        private readonly string mnemonic;
        private readonly int opcode;

        internal TelteNixAbsoluteXIndexedInstruction(string mnemonic, int opcode)
        {
            this.mnemonic = mnemonic;
            this.opcode = opcode;
        }

        #region ITelteNixInstruction メンバ

        public string Mnemonic
        {
            get { return mnemonic; }
        }

        public TelteNixAddressingMode AddressingMode
        {
            get { return TelteNixAddressingMode.ABSOLUTE_X_INDEXED; }
        }

        public int InstructionLength
        {
            get { return 3; }
        }

        public bool Validate(IErrorCollect ec, ISrcLoc loc, int[] parameters, bool hasRelocation)
        {
            return true;
        }

        public byte[] CombineOpCode(params int[] parameters)
        {
            return new byte[] { (byte)opcode, (byte)(parameters[0] & 0xff), (byte)((parameters[0] >> 8) & 0xff) };
        }

        public IRelocInfo GetRelocInfo(int operandIndex)
        {
            return new TelteNixRelocInfo(2);
        }

        public int OpCode
        {
            get { return opcode; }
        }

        #endregion
    }

    /// <summary>
    /// Same three-byte layout as the X-indexed form. The two differ only in the addressing mode
    /// they report.
    /// </summary>
    internal class TelteNixAbsoluteYIndexedInstruction : ITelteNixInstruction
    {
        private readonly string mnemonic;
        private readonly int opcode;

        internal TelteNixAbsoluteYIndexedInstruction(string mnemonic, int opcode)
        {
            this.mnemonic = mnemonic;
            this.opcode = opcode;
        }

        #region ITelteNixInstruction メンバ

        public TelteNixAddressingMode AddressingMode
        {
            get { return TelteNixAddressingMode.ABSOLUTE_Y_INDEXED; }
        }

        public int InstructionLength
        {
            get { return 3; }
        }

        public string Mnemonic
        {
            get { return mnemonic; }
        }

        public bool Validate(IErrorCollect ec, ISrcLoc loc, int[] parameters, bool hasRelocation)
        {
            return true;
        }

        public byte[] CombineOpCode(params int[] parameters)
        {
            return new byte[] { (byte)opcode, (byte)(parameters[0] & 0xff), (byte)((parameters[0] >> 8) & 0xff) };
        }

        public IRelocInfo GetRelocInfo(int operandIndex)
        {
            return new TelteNixRelocInfo(2);
        }

        public int OpCode
        {
            get { return opcode; }
        }

        #endregion
    }

    /// <summary>
    /// One-byte form with no operand field.
    /// </summary>
    internal class TelteNixAccumulatorInstruction : ITelteNixInstruction
    {
        private readonly string mnemonic;
        private readonly int opcode;

        internal TelteNixAccumulatorInstruction(string mnemonic, int opcode)
        {
            this.mnemonic = mnemonic;
            this.opcode = opcode;
        }

        #region ITelteNixInstruction メンバ

        public string Mnemonic
        {
            get { return mnemonic; }
        }

        public TelteNixAddressingMode AddressingMode
        {
            get { return TelteNixAddressingMode.ACCUMULATOR; }
        }

        public int InstructionLength
        {
            get { return 1; }
        }

        public bool Validate(IErrorCollect ec, ISrcLoc loc, int[] parameters, bool hasRelocation)
        {
            return true;
        }

        /// <summary>
        /// Any parameters passed are ignored, because only the opcode byte is emitted.
        /// </summary>
        public byte[] CombineOpCode(params int[] parameters)
        {
            return new byte[] { (byte)opcode };
        }

        public IRelocInfo GetRelocInfo(int operandIndex)
        {
            // No operand field means there is nothing to relocate, so null is returned instead of
            // a reloc record.
            return null;
        }

        public int OpCode
        {
            get { return opcode; }
        }

        #endregion
    }

    /// <summary>
    /// Two-byte form whose operand is one data byte.
    /// </summary>
    internal class TelteNixImmediateInstruction : ITelteNixInstruction
    {
        private readonly string mnemonic;
        private readonly int opcode;

        internal TelteNixImmediateInstruction(string mnemonic, int opcode)
        {
            this.mnemonic = mnemonic;
            this.opcode = opcode;
        }

        #region ITelteNixInstruction メンバ

        public string Mnemonic
        {
            get { return mnemonic; }
        }

        public TelteNixAddressingMode AddressingMode
        {
            get { return TelteNixAddressingMode.IMMEDIATE; }
        }

        public int InstructionLength
        {
            get { return 2; }
        }

        /// <summary>
        /// Validation does not limit the value to 8 bits. Range is settled only by the truncation
        /// in CombineOpCode.
        /// </summary>
        public bool Validate(IErrorCollect ec, ISrcLoc loc, int[] parameters, bool hasRelocation)
        {
            return true;
        }

        public byte[] CombineOpCode(params int[] parameters)
        {
            // The byte cast keeps only the low 8 bits. 0x1FF becomes 0xFF, and -1 also becomes
            // 0xFF.
            return new byte[] { (byte)opcode, (byte)parameters[0] };
        }

        public IRelocInfo GetRelocInfo(int operandIndex)
        {
            return new TelteNixRelocInfo(1);
        }

        public int OpCode
        {
            get { return opcode; }
        }

        #endregion
    }

    /// <summary>
    /// One-byte form with no operand, encoded the same way as the accumulator form.
    /// </summary>
    internal class TelteNixImpliedInstruction : ITelteNixInstruction
    {
        private readonly string mnemonic;
        private readonly int opcode;

        internal TelteNixImpliedInstruction(string mnemonic, int opcode)
        {
            this.mnemonic = mnemonic;
            this.opcode = opcode;
        }

        #region ITelteNixInstruction メンバ

        public string Mnemonic
        {
            get { return mnemonic; }
        }

        public TelteNixAddressingMode AddressingMode
        {
            get { return TelteNixAddressingMode.IMPLIED; }
        }

        public int InstructionLength
        {
            get { return 1; }
        }

        public bool Validate(IErrorCollect ec, ISrcLoc loc, int[] parameters, bool hasRelocation)
        {
            return true;
        }

        public byte[] CombineOpCode(params int[] parameters)
        {
            return new byte[] { (byte)opcode };
        }

        public IRelocInfo GetRelocInfo(int operandIndex)
        {
            return null;
        }

        public int OpCode
        {
            get { return opcode; }
        }

        #endregion
    }

    /// <summary>
    /// Holds the instructions of one named set. A mnemonic can appear under several addressing
    /// modes, and each pairing is stored once.
    /// </summary>
    internal class TelteNixInstructionSet : IInstructionSet
    {
        private readonly string _name;
        /// <summary>
        /// Outer key is the addressing mode and inner key is the lower-cased mnemonic. Lookups must
        /// lower-case their input the same way to match.
        /// </summary>
        private readonly Dictionary<TelteNixAddressingMode, Dictionary<string, ITelteNixInstruction>> _instMap = new Dictionary<TelteNixAddressingMode, Dictionary<string, ITelteNixInstruction>>();
        /// <summary>
        /// Set of lower-cased mnemonics across all modes. The bool value is always true; only key
        /// presence is used.
        /// </summary>
        private readonly Dictionary<string, bool> _instNameFlagMap = new Dictionary<string, bool>();

        internal TelteNixInstructionSet(string name)
        {
            _name = name;
        }

        #region IInstructionSet メンバ

        public string Name
        {
            get { return _name; }
        }

        /// <summary>
        /// Flattens both dictionary levels into a new list. Order follows dictionary enumeration,
        /// not the order of Add calls.
        /// </summary>
        public IList<IInstruction> GetAll()
        {
            var ret = new List<IInstruction>();
            foreach (var keyValuePair in _instMap)
            {
                foreach(var pair in keyValuePair.Value)
                {
                    ret.Add(pair.Value);
                }
            }
            return ret;
        }

        #endregion

        #region TelteNixInstructionSet メンバ

        /// <summary>
        /// The inner map for a mode is created on first use. Adding the same mnemonic (in any case)
        /// under the same mode replaces the earlier instruction without notice.
        /// </summary>
        internal void Add(ITelteNixInstruction inst)
        {
            if (!_instMap.ContainsKey(inst.AddressingMode))
            {
                _instMap[inst.AddressingMode] = new Dictionary<string, ITelteNixInstruction>();
            }
            _instMap[inst.AddressingMode][inst.Mnemonic.ToLower()] = inst;
            _instNameFlagMap[inst.Mnemonic.ToLower()] = true;
        }

        /// <summary>
        /// True when the mnemonic is registered under any mode. It says nothing about which modes
        /// accept it; TryGet answers that.
        /// </summary>
        public bool IsInstruction(string name)
        {
            name = name.ToLower();
            return _instNameFlagMap.ContainsKey(name);
        }


        /// <summary>
        /// Returns false, with result null, when the mode has no map yet or its map lacks the
        /// mnemonic.
        /// </summary>
        public bool TryGet(string mnemonic, TelteNixAddressingMode addressing, out ITelteNixInstruction result)
        {
            mnemonic = mnemonic.ToLower();
            // An addressing mode with no entries at all returns false.
            Dictionary<string, ITelteNixInstruction> map;
            if (_instMap.TryGetValue(addressing, out map) && map.ContainsKey(mnemonic))
            {
                result = map[mnemonic];
                return true;
            }
            result = null;
            return false;
        }

        /// <summary>
        /// Unlike TryGet, this indexes both dictionaries directly, so an unknown mode or mnemonic
        /// throws KeyNotFoundException.
        /// </summary>
        public ITelteNixInstruction Get(string mnemonic, TelteNixAddressingMode addressing)
        {
            mnemonic = mnemonic.ToLower();
            return _instMap[addressing][mnemonic];
        }

        #endregion

        #region IInstructionSet メンバ

        public IcProfile Ic { get; set; }
        /// <summary>
        /// Always null, because this set holds no RISC-style instructions.
        /// </summary>
        public IRiscInstruction GetRiscInst(string mnemonic)
        {
            return null;
        }

        #endregion
    }

    /// <summary>
    /// Placeholder used where no valid instruction exists. It claims one byte, the accumulator
    /// mode, and emits a single fixed byte, so later addresses still advance by one.
    /// </summary>
    internal class TelteNixInvalidInstruction : InvalidInstruction, ITelteNixInstruction
    {
        /// <summary>
        /// The protected constructor leaves the shared Instance as the usual object, with
        /// subclasses the only other way to make one.
        /// </summary>
        protected TelteNixInvalidInstruction()
        {
        }

        public int InstructionLength
        {
            get { return 1; }
        }

        public int OpCode { get; private set; }

        public TelteNixAddressingMode AddressingMode
        {
            get { return TelteNixAddressingMode.ACCUMULATOR; }
        }

        /// <summary>
        /// Parameters are ignored, and the one-byte output matches InstructionLength.
        /// </summary>
        public override byte[] CombineOpCode(params int[] parameters)
        {
            return new byte[]{0xea}; // 0xea==NOP
        }

        public static TelteNixInvalidInstruction Instance = new TelteNixInvalidInstruction();
    }

    /// <summary>
    /// Two-byte branch form whose operand is a signed 8-bit displacement stored as given.
    /// </summary>
    internal class TelteNixRelativeInstruction : ITelteNixInstruction
    {
        private readonly string _mnemonic;
        private readonly int _opcode;

        internal TelteNixRelativeInstruction(string mnemonic, int opcode)
        {
            _mnemonic = mnemonic;
            _opcode = opcode;
        }

        #region ITelteNixInstruction メンバ

        public string Mnemonic
        {
            get { return _mnemonic; }
        }

        public TelteNixAddressingMode AddressingMode
        {
            get { return TelteNixAddressingMode.RELATIVE; }
        }

        public int InstructionLength
        {
            get { return 2; }
        }

        /// <summary>
        /// Without relocation, the displacement must fit a signed byte. -5 and 127 pass, while 128
        /// or -129 add E11107 and fail. With relocation, the value is not checked.
        /// </summary>
        public bool Validate(IErrorCollect ec, ISrcLoc loc, int[] parameters, bool hasRelocation)
        {
            if (!hasRelocation)
            {
                int param = parameters[0];
                if (param < -128 || 127 < param)
                {
                    ec.AddMessage(loc, MessageCode.E11107);
                    return false;
                }
            }

            return true;
        }

        public byte[] CombineOpCode(params int[] parameters)
        {
            int offset = parameters[0];
            // Two's-complement truncation stores -5 as 0xFB and 127 as 0x7F. The displacement is
            // used as passed in and is not computed here from any address.
            return new byte[] { (byte)_opcode, (byte)offset };
        }

        public IRelocInfo GetRelocInfo(int operandIndex)
        {
            // One-byte field at text offset 1, switched from the constructor's Absolute default to
            // Relative.
            TelteNixRelocInfo info = new TelteNixRelocInfo(1);
            info.RelType = RelocType.Relative;
            return info;
        }

        public int OpCode
        {
            get { return _opcode; }
        }

        #endregion
    }

    /// <summary>
    /// Describes the operand field inside an emitted instruction for the relocation step. All
    /// properties are settable, so callers can adjust the defaults set here.
    /// </summary>
    internal class TelteNixRelocInfo : IRelocInfo
    {
        internal TelteNixRelocInfo(int wordLength)
        {
            // Defaults: no bit offset, an 8-bit instruction bus, the field starting one byte into
            // the text (after the opcode), and Absolute type.
            Offset = 0;
            InstBusWidth = 8;
            InstWordLength = wordLength;
            // Field width in bits. A 1-byte field is 8 and a 2-byte field is 16.
            Width = wordLength * 8;
            RelType = RelocType.Absolute;
            TextOffset = 1;
        }

        #region IRelocInfo メンバ

        public int TextOffset { get; set; }

        public RelocType RelType { get; set; }

        public int Offset { get; set; }

        public int Width { get; set; }

        public int InstBusWidth { get; set; }

        public int InstWordLength { get; set; }

        /// <summary>
        /// Not set by the constructor, so it stays null unless a caller assigns it.
        /// </summary>
        public IRelocInfo Next { get; set; }

        #endregion
    }

    /// <summary>
    /// Two-byte form. The operand keeps only its low 8 bits, and there is no validation.
    /// </summary>
    internal class TelteNixZeropageIndirectInstruction : ITelteNixInstruction
    {
        private readonly string mnemonic;
        private readonly int opcode;

        public TelteNixZeropageIndirectInstruction(string mnemonic, int opcode)
        {
            this.mnemonic = mnemonic;
            this.opcode = opcode;
        }

        public string Mnemonic
        {
            get { return mnemonic; }
        }

        public bool Validate(IErrorCollect ec, ISrcLoc loc, int[] parameters, bool hasRelocation)
        {
            return true;
        }

        public byte[] CombineOpCode(params int[] parameters)
        {
            return new byte[]{(byte)opcode, (byte)parameters[0]};
        }

        public IRelocInfo GetRelocInfo(int operandIndex)
        {
            return new TelteNixRelocInfo(1);
        }

        public TelteNixAddressingMode AddressingMode
        {
            get { return TelteNixAddressingMode.ZEROPAGE_INDIRECT; }
        }

        public int InstructionLength
        {
            get { return 2; }
        }

        public int OpCode
        {
            get { return opcode; }
        }
    }

    /// <summary>
    /// Two-byte form with an 8-bit operand and a 1-byte relocation field. Any operand passes
    /// Validate.
    /// </summary>
    internal class TelteNixZeropageIndirectYIndexedInstruction : ITelteNixInstruction
    {
        private readonly string mnemonic;
        private readonly int opcode;

        internal TelteNixZeropageIndirectYIndexedInstruction(string mnemonic, int opcode)
        {
            this.mnemonic = mnemonic;
            this.opcode = opcode;
        }

        #region ITelteNixInstruction メンバ

        public string Mnemonic
        {
            get { return mnemonic; }
        }

        public TelteNixAddressingMode AddressingMode
        {
            get { return TelteNixAddressingMode.ZEROPAGE_INDIRECT_Y_INDEXED; }
        }

        public int InstructionLength
        {
            get { return 2; }
        }

        public bool Validate(IErrorCollect ec, ISrcLoc loc, int[] parameters, bool hasRelocation)
        {
            return true;
        }

        public byte[] CombineOpCode(params int[] parameters)
        {
            return new byte[] { (byte)opcode, (byte)parameters[0] };
        }

        public IRelocInfo GetRelocInfo(int operandIndex)
        {
            return new TelteNixRelocInfo(1);
        }

        public int OpCode
        {
            get { return opcode; }
        }

        #endregion
    }

    /// <summary>
    /// Two-byte form whose 8-bit address is checked against the MemGroup's NotImplMem blocks, the
    /// same way as the absolute forms.
    /// </summary>
    internal class TelteNixZeropageInstruction : ITelteNixInstruction
    {
        private readonly string mnemonic;
        private readonly int opcode;
        private readonly MemGroup memGroup;

        internal TelteNixZeropageInstruction(string mnemonic, int opcode, MemGroup memGroup)
        {
            this.memGroup = memGroup;
            this.mnemonic = mnemonic;
            this.opcode = opcode;
        }

        #region ITelteNixInstruction メンバ

        public string Mnemonic
        {
            get { return mnemonic; }
        }

        public TelteNixAddressingMode AddressingMode
        {
            get { return TelteNixAddressingMode.ZEROPAGE; }
        }

        public int InstructionLength
        {
            get { return 2; }
        }

        /// <summary>
        /// The NotImplMem check is skipped for relocated operands. Otherwise the first containing
        /// block adds W32804 and fails. No 8-bit range check is made here.
        /// </summary>
        public bool Validate(IErrorCollect ec, ISrcLoc loc, int[] parameters, bool hasRelocation)
        {
            if (!hasRelocation)
            {
                foreach (RamBlock block in memGroup.NotImplMem)
                {
                    if (block.Contains(parameters[0]))
                    {
                        ec.AddMessage(loc, MessageCode.W32804, String.Format("0x{0:X}", parameters[0]));
                        return false;
                    }
                }
            }

            return true;
        }

        public byte[] CombineOpCode(params int[] parameters)
        {
            // Values above 0xFF are truncated, so 0x1A0 is emitted as 0xA0.
            return new byte[] { (byte)opcode, (byte)parameters[0] };
        }

        public IRelocInfo GetRelocInfo(int operandIndex)
        {
            return new TelteNixRelocInfo(1);
        }

        public int OpCode
        {
            get { return opcode; }
        }

        #endregion
    }

    /// <summary>
    /// Two-byte form with an 8-bit operand and no validation.
    /// </summary>
    internal class TelteNixZeropageXIndexedIndirectInstruction : ITelteNixInstruction
    {
        private readonly string mnemonic;
        private readonly int opcode;

        internal TelteNixZeropageXIndexedIndirectInstruction(string mnemonic, int opcode)
        {
            this.mnemonic = mnemonic;
            this.opcode = opcode;
        }

        #region ITelteNixInstruction メンバ

        public string Mnemonic
        {
            get { return mnemonic; }
        }

        public TelteNixAddressingMode AddressingMode
        {
            get { return TelteNixAddressingMode.ZEROPAGE_X_INDEXED_INDIRECT; }
        }

        public int InstructionLength
        {
            get { return 2; }
        }

        public bool Validate(IErrorCollect ec, ISrcLoc loc, int[] parameters, bool hasRelocation)
        {
            return true;
        }

        public byte[] CombineOpCode(params int[] parameters)
        {
            return new byte[] { (byte)opcode, (byte)parameters[0] };
        }

        public IRelocInfo GetRelocInfo(int operandIndex)
        {
            return new TelteNixRelocInfo(1);
        }

        public int OpCode
        {
            get { return opcode; }
        }

        #endregion
    }

    /// <summary>
    /// Two-byte form with an 8-bit operand, no validation, and a 1-byte relocation field at offset
    /// 1.
    /// </summary>
    internal class TelteNixZeropageXIndexedInstruction : ITelteNixInstruction
    {
        private readonly string mnemonic;
        private readonly int opcode;

        internal TelteNixZeropageXIndexedInstruction(string mnemonic, int opcode)
        {
            this.mnemonic = mnemonic;
            this.opcode = opcode;
        }

        #region ITelteNixInstruction メンバ

        public string Mnemonic
        {
            get { return mnemonic; }
        }

        public TelteNixAddressingMode AddressingMode
        {
            get { return TelteNixAddressingMode.ZEROPAGE_X_INDEXED; }
        }

        public int InstructionLength
        {
            get { return 2; }
        }

        public bool Validate(IErrorCollect ec, ISrcLoc loc, int[] parameters, bool hasRelocation)
        {
            return true;
        }

        public byte[] CombineOpCode(params int[] parameters)
        {
            return new byte[] { (byte)opcode, (byte)parameters[0] };
        }

        public IRelocInfo GetRelocInfo(int operandIndex)
        {
            return new TelteNixRelocInfo(1);
        }

        public int OpCode
        {
            get { return opcode; }
        }

        #endregion
    }

    /// <summary>
    /// Same layout as the X-indexed zero-page form. The two differ only in the addressing mode they
    /// report.
    /// </summary>
    internal class TelteNixZeropageYIndexedInstruction : ITelteNixInstruction
    {
        private readonly string mnemonic;
        private readonly int opcode;

        internal TelteNixZeropageYIndexedInstruction(string mnemonic, int opcode)
        {
            this.mnemonic = mnemonic;
            this.opcode = opcode;
        }

        #region ITelteNixInstruction メンバ

        public string Mnemonic
        {
            get { return mnemonic; }
        }

        public TelteNixAddressingMode AddressingMode
        {
            get { return TelteNixAddressingMode.ZEROPAGE_Y_INDEXED; }
        }

        public int InstructionLength
        {
            get { return 2; }
        }

        public bool Validate(IErrorCollect ec, ISrcLoc loc, int[] parameters, bool hasRelocation)
        {
            return true;
        }

        public byte[] CombineOpCode(params int[] parameters)
        {
            return new byte[] { (byte)opcode, (byte)parameters[0] };
        }

        public IRelocInfo GetRelocInfo(int operandIndex)
        {
            return new TelteNixRelocInfo(1);
        }

        public int OpCode
        {
            get { return opcode; }
        }

        #endregion
    }

    /// <summary>
    /// Instruction built from a bit-field description: each Operand gives a width and bit offset
    /// inside a wide opcode, which is then cut into ROM words.
    /// </summary>
    internal class RiscInstruction : IRiscInstImpl
    {
        /// <summary>
        /// Only element 0 of the macro's instruction list is used for encoding and checks.
        /// </summary>
        private readonly Instruction inst;
        private readonly InstructionMacro instMacro;
        /// <summary>
        /// One RiscRelocInfo per operand, in operand order, so an operand index doubles as the list
        /// index.
        /// </summary>
        private readonly List<RiscRelocInfo> relocInfos = new List<RiscRelocInfo>();
        private IcProfile ic;

        /// <summary>
        /// The macro's InstList must have at least one entry. Reloc infos are built here from the
        /// word length, but their bus width is filled in only when Ic is set.
        /// </summary>
        public RiscInstruction(InstructionMacro macro)
        {
            instMacro = macro;
            inst = macro.InstList[0];

            foreach (Operand operand in inst.Operand)
            {
                RiscRelocInfo info = new RiscRelocInfo(operand, inst.WordLength);
                relocInfos.Add(info);
            }
        }

        /// <summary>
        /// Setting Ic copies the ROM bus width into every reloc info, so the infos are complete
        /// only after this setter has run.
        /// </summary>
        public IcProfile Ic
        {
            get { return ic; }
            set
            {
                ic = value;
                foreach (RiscRelocInfo info in relocInfos)
                {
                    info.InstBusWidth = Ic.MaskRom.RomBusWidth;
                }
            }
        }

        public bool IsSkip
        {
            get { return inst.IsSkip; }
        }

        public string Mnemonic
        {
            get { return inst.Name; }
        }

        public long Opcode
        {
            get { return inst.Opcode; }
        }

        /// <summary>
        /// An index past the operand list returns false instead of throwing.
        /// </summary>
        public bool CheckCrossPage(int operandIdx)
        {
            if (operandIdx >= inst.Operand.Count) return false;
            return inst.Operand[operandIdx].CheckCrossingPage;
        }

        /// <summary>
        /// ORs each operand, masked to its width and shifted to its offset, into the base opcode.
        /// Extra parameters past the operand count are ignored. The result is then cut into
        /// WordLength words of RomBusWidth bits, most significant word first, with each word
        /// written as the two BitConverter bytes of a ushort. With 16-bit words, WordLength 2 and
        /// opcode 0xABCD1234, a little-endian host gives {0xCD, 0xAB, 0x34, 0x12}.
        /// </summary>
        public byte[] CombineOpCode(params int[] parameters)
        {
            long opcode = inst.Opcode;

            for (int i = 0; i < parameters.Length; i++)
            {
                if (i >= inst.Operand.Count) break;
                opcode |= GetOperand(inst.Operand[i], parameters[i]);
            }

            // Two bytes per word whatever the bus width, because each word is stored as a ushort.
            int byteLength = inst.WordLength * 2;
            int mask = (1 << (int)Ic.MaskRom.RomBusWidth) - 1;

            byte[] ret = new byte[byteLength];
            for (int i = inst.WordLength - 1; i >= 0; i--)
            {
                byte[] wordBytes = BitConverter.GetBytes((ushort)((opcode >> (int)(i * Ic.MaskRom.RomBusWidth)) & mask));
                ret[byteLength - i * 2 - 2] = wordBytes[0];
                ret[byteLength - i * 2 - 1] = wordBytes[1];
            }

            return ret;
        }

        /// <summary>
        /// ORs together every operand's bit field and inverts the result, leaving set bits where
        /// the fixed opcode lives. Operands of width 4 at offset 0 and width 3 at offset 8 give
        /// mask 0x70F, and the returned long is ~0x70F sign-extended.
        /// </summary>
        public long GetOpcodeMask()
        {
            int mask = 0;
            foreach (Operand operand in inst.Operand)
            {
                int opMask = ((1 << operand.Width) - 1) << operand.Offset;
                mask |= opMask;
            }

            return ~mask;
        }

        public List<Operand> GetOperands()
        {
            return inst.Operand;
        }

        /// <summary>
        /// Returns null for an index past the operand count.
        /// </summary>
        public IRelocInfo GetRelocInfo(int operandIndex)
        {
            if (operandIndex < relocInfos.Count) return relocInfos[operandIndex];

            return null;
        }

        public int GetWordLength()
        {
            return inst.WordLength;
        }

        /// <summary>
        /// A wrong argument count adds E11236 and returns false. Otherwise per-operand checks run
        /// only without relocation; they only add warnings, so the result is true even when
        /// warnings were added.
        /// </summary>
        public bool Validate(IErrorCollect ec, ISrcLoc loc, int[] parameters, bool hasRelocation)
        {
            if (!CheckParamCount(ec, loc, parameters.Length)) return false;

            for (int i = 0; i < inst.Operand.Count; i++)
            {
                if (!hasRelocation)
                {
                    CheckOperand(ec, loc, i, inst.Operand[i], parameters[i]);
                }
            }

            return true;
        }

        /// <summary>
        /// An address past the SFR list adds W32804 and stops. Otherwise the first RamBusWidth
        /// characters of the access-rule string are scanned, counting '4' as write and '2' as read,
        /// and other characters are ignored. For rules "4422" and width 4 that is two writes and
        /// two reads. W32810 and W32811 fire only when the operand asks for the matching check.
        /// W32811 prints the address in decimal, while the others use hex.
        /// </summary>
        private void CheckAllSfrUnimp(IErrorCollect ec, ISrcLoc loc, int index, Operand operand, int param)
        {
            if (param >= Ic.Sfrs.Sfr.Count)
            {
                ec.AddMessage(loc, MessageCode.W32804, string.Format("0x{0:X}", param));
                return;
            }

            string rules = Ic.Sfrs.Sfr[param].AccessRules;
            int write = 0, read = 0;
            for (int i = 0; i < Ic.MaskRom.RamBusWidth; i++)
            {
                switch (rules[i])
                {
                    case '4':
                        write++;
                        break;
                    case '2':
                        read++;
                        break;
                }
            }

            if (operand.CheckReadOnly && read > 0)
            {
                ec.AddMessage(loc, MessageCode.W32810, string.Format("0x{0:X}", param));
            }

            if (operand.CheckWriteOnly && write > 0)
            {
                ec.AddMessage(loc, MessageCode.W32811, param.ToString());
            }
        }

        /// <summary>
        /// Warns with W32803 when the value reaches the SFR count, giving the 1-based operand
        /// position, the value in hex and the count in hex. It never fails validation.
        /// </summary>
        private void CheckBitUnimp(IErrorCollect ec, ISrcLoc loc, int index, int param)
        {
            int sfrCount = Ic.Sfrs.Sfr.Count;
            if (param >= sfrCount)
            {
                ec.AddMessage(loc, MessageCode.W32803, string.Format("{0}", (index + 1)), string.Format("0x{0:X}", param),
                              string.Format("0x{0:X}", sfrCount));
            }
        }

        /// <summary>
        /// The width check always runs first. Each enabled SFR check then runs on its own, so one
        /// operand can raise several warnings.
        /// </summary>
        private void CheckOperand(IErrorCollect ec, ISrcLoc loc, int index, Operand operand, int param)
        {
            CheckOperandWidth(ec, loc, index, operand, param);

            if (operand.CheckAllSfrUnimp) CheckAllSfrUnimp(ec, loc, index, operand, param);
            if (operand.CheckBitUnimp) CheckBitUnimp(ec, loc, index, param);
            if (operand.CheckSomeSfrUnimp) CheckSomeSfrUnimp(ec, loc, index, operand, param);
        }

        /// <summary>
        /// Any bit above the operand width raises W20017. With width 5 the mask is 0x1F, so 0x25
        /// leaves 0x20 and warns, while 0x1F passes. A negative value gives a negative result here
        /// and so raises no warning.
        /// </summary>
        private void CheckOperandWidth(IErrorCollect ec, ISrcLoc loc, int index, Operand operand, int param)
        {
            if (operand.NotCheckWidth) return;

            int mask = (1 << operand.Width) - 1;
            if ((param & ~mask) > 0)
            {
                ec.AddMessage(loc, MessageCode.W20017, string.Format("{0}", (index + 1)), string.Format("0x{0:X}", param), operand.Width.ToString());
            }
        }

        /// <summary>
        /// The argument count must equal the operand count exactly. E11236 reports the expected
        /// count first, then the given one.
        /// </summary>
        private bool CheckParamCount(IErrorCollect ec, ISrcLoc loc, int num)
        {
            if (inst.Operand.Count != num)
            {
                int op_count = inst.Operand.Count;
                ec.AddMessage(loc, MessageCode.E11236, op_count.ToString(), num.ToString());
                return false;
            }

            return true;
        }

        /// <summary>
        /// Adds one W32776 for each bit position, within RamBusWidth, whose rule character is '0'.
        /// An SFR with three '0' entries therefore produces three identical warnings.
        /// </summary>
        private void CheckSomeSfrUnimp(IErrorCollect ec, ISrcLoc loc, int index, Operand operand, int param)
        {
            // An address at or past the end of the SFR list is reported as unimplemented.
            if (param >= Ic.Sfrs.Sfr.Count)
            {
                ec.AddMessage(loc, MessageCode.W32804, string.Format("0x{0:X}", param));
                return;
            }

            string rules = Ic.Sfrs.Sfr[param].AccessRules;
            for (int i = 0; i < Ic.MaskRom.RamBusWidth; i++)
            {
                if (rules[i] == '0')
                {
                    ec.AddMessage(loc, MessageCode.W32776, string.Format("{0}", (index + 1)), string.Format("0x{0:X}", param));
                }
            }
        }

        /// <summary>
        /// Masks the value to the field width, then shifts it to the field offset. The cast to long
        /// happens before the shift. Width 4 at offset 8 turns 0x1B into 0xB00.
        /// </summary>
        private long GetOperand(Operand operand, int value)
        {
            int mask = (1 << operand.Width) - 1;
            return (long)(value & mask) << operand.Offset;
        }
    }
}
