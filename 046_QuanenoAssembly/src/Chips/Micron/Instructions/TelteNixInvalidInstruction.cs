/*
 * Shared invalid-instruction entry for this family. It reports accumulator mode and a length of
 * one, and always encodes as the single byte 0xEA whatever the parameters. OpCode keeps its
 * default of zero, because its private setter is never called here.
 */
using Quaneno.Assembly.Chips.Icprofile;

namespace Quaneno.Assembly.Chips.Micron.Instructions
{
    class TelteNixInvalidInstruction : InvalidInstruction, ITelteNixInstruction
    {
        public static TelteNixInvalidInstruction Instance = new TelteNixInvalidInstruction();

        protected TelteNixInvalidInstruction() : base() { }

        public int InstructionLength
        {
            get { return 1; }
        }

        public int OpCode
        {
            get;
            private set;
        }

        public TelteNixAddressingMode AddressingMode
        {
            get { return TelteNixAddressingMode.ACCUMULATOR; }
        }

        public override byte[] CombineOpCode(params int[] parameters)
        {
            return new byte[] { 0xEA };
        }
    }
}
