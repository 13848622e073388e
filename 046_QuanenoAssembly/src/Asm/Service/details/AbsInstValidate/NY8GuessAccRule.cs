/*
 * Tracks, instruction by instruction, whether the accumulator holds a value known at assembly
 * time; NY8LvrDisableRule reads the result. movia sets the value to its immediate and clra sets it
 * to zero. A short list of instructions leaves the guess unchanged, and every other mnemonic marks
 * the value unknown.
 */
namespace Quaneno.Assembly.Asm.Service.details.AbsInstValidate
{
    ///<summary>
    ///嘗試記錄編譯時在ACC的值(使用在NY8LvrDisableRule)
    ///</summary>
    internal class NY8GuessAccRule : IAbsInstValidateRule
    {
        public int AccValue { get; private set; }

        public bool KnownAcc { get; private set; }

        public void Finish()
        {
        }

        public void Validate(ISrcLoc srcLoc, Chips.IRiscInstruction inst, int[] args, IExpression[] expressions)
        {
            switch (inst.Mnemonic.ToLower())
            {
                case "movia":
                    KnownAcc = true;
                    AccValue = args[0];
                    break;
                case "clra":
                    KnownAcc = true;
                    AccValue = 0;
                    break;
                case "btrsc":
                case "btrss":
                case "iost":
                case "sfun":
                case "movar":
                case "nop":
                    break;
                // Unlisted mnemonics are treated as possibly changing ACC, so the guess is dropped
                // until the next movia or clra.
                default:
                    KnownAcc = false;
                    break;
            }
        }
    }
}
