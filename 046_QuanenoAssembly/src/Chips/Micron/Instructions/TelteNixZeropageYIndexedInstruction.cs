/*
 * Two-byte zero-page Y-indexed instruction: the opcode's low byte, then the operand's low byte.
 * Validate accepts any input, and GetRelocInfo ignores the index.
 */
using Quaneno.Assembly.Chips.Icprofile;

namespace Quaneno.Assembly.Chips.Micron.Instructions
{
    class TelteNixZeropageYIndexedInstruction : ITelteNixInstruction
    {
        private readonly string mnemonic;
        private readonly int opcode;

        internal TelteNixZeropageYIndexedInstruction(string mnemonic, int opcode)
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
            get { return TelteNixAddressingMode.ZEROPAGE_Y_INDEXED; }
        }

        public int InstructionLength
        {
            get { return 2; }
        }

        public bool Validate(params int[] parameters)
        {
            return true;
        }

        /// <summary>
        /// Operands above 0xFF keep only their low byte, so 0x310 is written as 0x10 with no error.
        /// </summary>
        public byte[] CombineOpCode(params int[] parameters)
        {
            // zp + Y
            // 0x16 0xAA
            return new byte[] {
                (byte)opcode,
                (byte)parameters[0]
            };
        }

        /// <summary>
        /// Each call yields a new absolute record covering one byte at text offset 1.
        /// </summary>
        public IRelocInfo GetRelocInfo(int operandIndex)
        {
            return new TelteNixRelocInfo(1);
        }

        public int OpCode
        {
            get { return this.opcode; }
        }
    }
}
