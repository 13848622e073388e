/*
 * Two-byte relative instruction whose operand is a signed 8-bit displacement. Validate throws
 * OperandError outside -128..127. CombineOpCode stores the value as a two's-complement byte, so -2
 * becomes 0xFE.
 */
using Quaneno.Assembly.Chips.Icprofile;
using Quaneno.Assembly.Chips.Micron.Instructions.Exceptions;

namespace Quaneno.Assembly.Chips.Micron.Instructions
{
    class TelteNixRelativeInstruction : ITelteNixInstruction
    {
        private readonly string _mnemonic;
        private readonly int _opcode;

        internal TelteNixRelativeInstruction(string mnemonic, int opcode)
        {
            _mnemonic = mnemonic;
            _opcode = opcode;
        }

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

        public bool Validate(params int[] parameters)
        {
            int parameter = parameters[0];
            if (parameter < -128 || parameter > 127)
            {
                throw new OperandError("relative addressing mode out of range.");
            }
            return true;
        }

        /// <summary>
        /// The range is not checked again here: an unvalidated 200 is written as 0xC8.
        /// </summary>
        public byte[] CombineOpCode(params int[] parameters)
        {
            int parameter = parameters[0];
            return new byte[] {
                (byte)_opcode,
                (byte)parameter,
            };
        }

        /// <summary>
        /// The one-byte record at text offset 1 is switched to relative, so the relocated value is
        /// treated as a displacement.
        /// </summary>
        public IRelocInfo GetRelocInfo(int operandIndex)
        {
            return new TelteNixRelocInfo(1) { RelType = RelocType.Relative };
        }

        public int OpCode
        {
            get { return this._opcode; }
        }
    }
}
