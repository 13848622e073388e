/*
 * Wraps another instruction and rewrites one encoding. When the wrapped encoder returns exactly
 * the two bytes 0x2F 0x00, they are widened to four bytes. Any other output is returned unchanged.
 */
namespace Quaneno.Assembly.Chips.Micron.Instructions
{
    class Ny8ASfunNop : AbstractInstructionFix
    {
        public Ny8ASfunNop(IRiscInstImpl inst) : base(inst)
        {
        }

        public override byte[] CombineOpCode(params int[] parameters)
        {
            var result = base.CombineOpCode(parameters);
            if (result.Length == 2 && result[0] == 0x2F && result[1] == 0)
            {
                // an all-zero operand is emitted as a 4-byte NOP
                return new byte[] {0x2F, 0x00, 0x00, 0x00};
            }
            return result;
        }
    }
}
