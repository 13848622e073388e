/*
 * Two-byte instruction for the zero-page, X-indexed, indirect mode. The opcode's low byte is
 * followed by the operand's low byte. Validate accepts any input, and the relocation record
 * ignores the index.
 */
using Quaneno.Assembly.Chips.Icprofile;

namespace Quaneno.Assembly.Chips.Micron.Instructions
{
    class TelteNixZeropageXIndexedIndirectInstruction : ITelteNixInstruction
    {
        private readonly string mnemonic;
        private readonly int opcode;

        internal TelteNixZeropageXIndexedIndirectInstruction(string mnemonic, int opcode)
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
            get { return TelteNixAddressingMode.ZEROPAGE_X_INDEXED_INDIRECT; }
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
        /// Values wider than a byte lose their high bits, so 0x2FF is written as 0xFF with no
        /// error.
        /// </summary>
        public byte[] CombineOpCode(params int[] parameters)
        {
            // (zp+X)
            // 0xE2 0xAA
            // ->
            // 0xE2 0xAA
            return new byte[] {
                (byte)opcode,
                (byte)parameters[0]
            };
        }

        /// <summary>
        /// A new one-byte absolute record at text offset 1 is created on every call.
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
