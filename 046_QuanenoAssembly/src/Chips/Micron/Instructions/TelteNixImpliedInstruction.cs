/*
 * One-byte implied-mode instruction. Only the opcode's low byte is emitted, parameters are
 * ignored, and Validate accepts any input.
 */
using Quaneno.Assembly.Chips.Icprofile;

namespace Quaneno.Assembly.Chips.Micron.Instructions
{
    class TelteNixImpliedInstruction : ITelteNixInstruction
    {
        private readonly string mnemonic;
        private readonly int opcode;

        internal TelteNixImpliedInstruction(string mnemonic, int opcode)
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
            get { return TelteNixAddressingMode.IMPLIED; }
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
            // impl
            // 0x60
            return new byte[] {
                (byte)opcode,
            };
        }

        public IRelocInfo GetRelocInfo(int operandIndex)
        {
            // With no operand byte there is nothing to relocate, so every index returns null;
            // callers must handle that.
            return null;
        }

        public int OpCode
        {
            get { return this.opcode; }
        }
    }
}
