/*
 * Three-byte instruction for the absolute, X-indexed, indirect mode. It emits the opcode's low
 * byte followed by the operand's low 16 bits, low byte first: 0x0456 becomes 0x56, 0x04. Validate
 * accepts any input, and anything above 16 bits is dropped without a warning.
 */
using Quaneno.Assembly.Chips.Icprofile;

namespace Quaneno.Assembly.Chips.Micron.Instructions
{
    class TelteNixAbsoluteXIndexedIndirectInstruction : ITelteNixInstruction
    {
        private readonly string mnemonic;
        private readonly int opcode;

        public TelteNixAbsoluteXIndexedIndirectInstruction(string mnemonic, int opcode)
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
            get { return TelteNixAddressingMode.ABSOLUTE_X_INDEXED_INDIRECT; }
        }

        public int InstructionLength
        {
            get { return 3; }
        }

        public bool Validate(params int[] parameters)
        {
            return true;
        }

        public byte[] CombineOpCode(params int[] parameters)
        {
            // (abs+X)
            // 0x7C 0xAA 0xBB
            // ->
            // 0x7C 0xBB 0xAA
            return new byte[] {
                (byte)opcode,
                (byte)(parameters[0] & 0xFF),
                (byte)((parameters[0] >> 8) & 0xFF)
            };
        }

        public IRelocInfo GetRelocInfo(int operandIndex)
        {
            // The index is ignored. Each call returns a new absolute record for the two bytes at
            // text offset 1, after the opcode byte.
            return new TelteNixRelocInfo(2);
        }

        public int OpCode
        {
            get { return this.opcode; }
        }
    }
}
