/*
 * Two-byte immediate instruction: the opcode's low byte, then the operand's low byte. Since
 * Validate accepts anything, 0x1FF is written as 0xFF without error. GetRelocInfo ignores the
 * index and returns a new one-byte absolute record at text offset 1.
 */
using Quaneno.Assembly.Chips.Icprofile;

namespace Quaneno.Assembly.Chips.Micron.Instructions
{
    class TelteNixImmediateInstruction : ITelteNixInstruction
    {
        private readonly string mnemonic;
        private readonly int opcode;

        internal TelteNixImmediateInstruction(string mnemonic, int opcode)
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
            get { return TelteNixAddressingMode.IMMEDIATE; }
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
        /// parameters needs at least one value; an empty call throws IndexOutOfRangeException.
        /// </summary>
        public byte[] CombineOpCode(params int[] parameters)
        {
            // imm
            // 0x69 0xAA
            // ->
            // 0x69 0xAA
            return new byte[] {
                (byte)opcode,
                (byte)parameters[0]
            };
        }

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
