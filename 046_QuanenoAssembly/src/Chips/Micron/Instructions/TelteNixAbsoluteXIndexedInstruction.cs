/*
 * Three-byte absolute X-indexed instruction. It writes the opcode's low byte, then the operand's
 * low 16 bits, low byte first: 0xABCD gives 0xCD, 0xAB. Validate accepts any input, so bits above
 * 16 are lost without error.
 */
using Quaneno.Assembly.Chips.Icprofile;

namespace Quaneno.Assembly.Chips.Micron.Instructions
{
    class TelteNixAbsoluteXIndexedInstruction : ITelteNixInstruction
    {
        private readonly string mnemonic;
        private readonly int opcode;

        internal TelteNixAbsoluteXIndexedInstruction(string mnemonic, int opcode)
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
            get { return TelteNixAddressingMode.ABSOLUTE_X_INDEXED; }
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
            // abs + X
            // 0x0C 0xAA 0xBB
            // ->
            // 0x0C 0xBB 0xAA
            return new byte[] {
                (byte)opcode,
                (byte)(parameters[0] & 0xFF),
                (byte)((parameters[0] >> 8) & 0xFF)
            };
        }

        public IRelocInfo GetRelocInfo(int operandIndex)
        {
            // The index is ignored. The new record is absolute and two bytes wide, starting at
            // text offset 1, after the opcode byte.
            return new TelteNixRelocInfo(2);
        }

        public int OpCode
        {
            get { return this.opcode; }
        }
    }
}
