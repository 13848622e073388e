/*
 * Two-byte zero-page indirect instruction: the opcode's low byte, then the operand's low byte.
 * Validate accepts any input.
 */
using Quaneno.Assembly.Chips.Icprofile;

namespace Quaneno.Assembly.Chips.Micron.Instructions
{
    class TelteNixZeropageIndirectInstruction : ITelteNixInstruction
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

        public bool Validate(params int[] parameters)
        {
            return true;
        }

        /// <summary>
        /// Only the low byte of the operand is kept, so 0x123 is written as 0x23 without a warning.
        /// </summary>
        public byte[] CombineOpCode(params int[] parameters)
        {
            return new byte[] {
                (byte)opcode,
                (byte)parameters[0]
            };
        }

        /// <summary>
        /// The index is ignored. A new one-byte absolute record at text offset 1 is returned on
        /// each call.
        /// </summary>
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
            get { return this.opcode; }
        }
    }
}
