/*
 * Two-byte instruction for the zero-page, indirect, Y-indexed mode. It emits the opcode's low byte
 * and the operand's low byte. Validate accepts any input, and GetRelocInfo ignores the index.
 */
using Quaneno.Assembly.Chips.Icprofile;

namespace Quaneno.Assembly.Chips.Micron.Instructions
{
    class TelteNixZeropageIndirectYIndexedInstruction : ITelteNixInstruction
    {
        private readonly string mnemonic;
        private readonly int opcode;

        internal TelteNixZeropageIndirectYIndexedInstruction(string mnemonic, int opcode)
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
            get { return TelteNixAddressingMode.ZEROPAGE_INDIRECT_Y_INDEXED; }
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
        /// Only the operand's low byte survives, so a value such as 0x1A0 is written as 0xA0 with
        /// no error.
        /// </summary>
        public byte[] CombineOpCode(params int[] parameters)
        {
            // (zp)+Y
            // 0x22 0xAA
            // ->
            // 0x22 0xAA
            return new byte[] {
                (byte)opcode,
                (byte)parameters[0]
            };
        }

        /// <summary>
        /// Each call returns a new absolute record covering one byte at text offset 1.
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
