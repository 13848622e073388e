/*
 * Three-byte absolute instruction: the low byte of the opcode, then the operand's low 16 bits, low
 * byte first. For example, operand 0x1234 is written as 0x34, 0x12. Validate accepts any input, so
 * bits above 16 are silently dropped.
 */
using Quaneno.Assembly.Chips.Icprofile;

namespace Quaneno.Assembly.Chips.Micron.Instructions
{
    class TelteNixAbsoluteInstruction : ITelteNixInstruction
    {
        private readonly string mnemonic;
        private readonly int opcode;

        internal TelteNixAbsoluteInstruction(string mnemonic, int opcode)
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
            get { return TelteNixAddressingMode.ABSOLUTE; }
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
            // abs
            // 0xF4 0xAA 0xBB
            //  -> 0xF4 0xBB 0xAA
            return new byte[] {
                (byte)opcode,
                (byte)(parameters[0] & 0xFF),
                (byte)((parameters[0] >> 8) & 0xFF)
            };
        }

        public IRelocInfo GetRelocInfo(int operandIndex)
        {
            // The index is ignored. Each call returns a new absolute record covering two bytes at
            // text offset 1, just after the opcode byte.
            return new TelteNixRelocInfo(2);
        }

        public int OpCode
        {
            get { return this.opcode; }
        }
    }
}
