/*
 * Three-byte absolute Y-indexed instruction. It writes the opcode's low byte and then the
 * operand's low 16 bits, low byte first: 0x2001 is written as 0x01, 0x20. Validate accepts any
 * input, so higher bits are dropped silently.
 */
using Quaneno.Assembly.Chips.Icprofile;

namespace Quaneno.Assembly.Chips.Micron.Instructions
{
    class TelteNixAbsoluteYIndexedInstruction : ITelteNixInstruction
    {
        private readonly string mnemonic;
        private readonly int opcode;

        internal TelteNixAbsoluteYIndexedInstruction(string mnemonic, int opcode)
        {
            this.mnemonic = mnemonic;
            this.opcode = opcode;
        }

        public TelteNixAddressingMode AddressingMode
        {
            get { return TelteNixAddressingMode.ABSOLUTE_Y_INDEXED; }
        }

        public int InstructionLength
        {
            get { return 3; }
        }

        public string Mnemonic
        {
            get { return mnemonic; }
        }

        public bool Validate(params int[] parameters)
        {
            return true;
        }

        public byte[] CombineOpCode(params int[] parameters)
        {
            // abs + Y
            // 0x1C 0xAA 0xBB
            // ->
            // 0x1C 0xBB 0xAA
            return new byte[] {
                (byte)opcode,
                (byte)(parameters[0] & 0xFF),
                (byte)((parameters[0] >> 8) & 0xFF)
            };
        }

        public IRelocInfo GetRelocInfo(int operandIndex)
        {
            // The index is ignored. Each call yields a new absolute record for the two bytes at
            // text offset 1, after the opcode.
            return new TelteNixRelocInfo(2);
        }

        public int OpCode
        {
            get { return this.opcode; }
        }
    }
}
