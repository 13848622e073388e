/*
 * One-byte accumulator-mode instruction. CombineOpCode writes only the opcode's low byte and
 * ignores any parameters, and Validate accepts any input.
 */
using Quaneno.Assembly.Chips.Icprofile;

namespace Quaneno.Assembly.Chips.Micron.Instructions
{
    class TelteNixAccumulatorInstruction : ITelteNixInstruction
    {
        private readonly string mnemonic;
        private readonly int  opcode;

        internal TelteNixAccumulatorInstruction(string mnemonic, int opcode)
        {
            this.mnemonic = mnemonic;
            this.opcode = opcode;
        }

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

        public bool Validate(params int[] parameters)
        {
            return true;
        }

        public byte[] CombineOpCode(params int[] parameters)
        {
            // A
            // 0x4A
            return new byte[] {
                (byte)opcode
            };
        }

        public IRelocInfo GetRelocInfo(int operandIndex)
        {
            // There is no operand field, so every index gives null; relocating code must check for
            // null before using the result.
            return null;
        }

        public int OpCode
        {
            get { return this.opcode; }
        }
    }
}
