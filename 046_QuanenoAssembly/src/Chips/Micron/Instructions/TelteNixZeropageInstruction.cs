/*
 * Two-byte zero-page instruction. It writes the opcode's low byte followed by the operand's low
 * byte. Validate accepts any input, and GetRelocInfo ignores the index.
 */
using Quaneno.Assembly.Chips.Icprofile;

namespace Quaneno.Assembly.Chips.Micron.Instructions
{
    class TelteNixZeropageInstruction : ITelteNixInstruction
    {
        private readonly string mnemonic;
        private readonly int opcode;

        internal TelteNixZeropageInstruction(string mnemonic, int opcode)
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
            get { return TelteNixAddressingMode.ZEROPAGE; }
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
        /// Any operand above 0xFF is cut to its low byte: 0x180 is written as 0x80 without a
        /// warning.
        /// </summary>
        public byte[] CombineOpCode(params int[] parameters)
        {
            // zp
            // 0x24 0xAA
            // ->
            // 0x24 0xAA
            return new byte[] {
                (byte)opcode,
                (byte)parameters[0]
            };
        }

        /// <summary>
        /// Each call returns a new one-byte absolute record at text offset 1.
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
