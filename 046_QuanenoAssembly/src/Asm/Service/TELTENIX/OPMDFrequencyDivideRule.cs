/*
 * Reports E11108 for an sta instruction whose single operand is a direct address evaluating to
 * 0x17, but only when the accumulator tracker has a known bit inside the 0b01110000 mask and its
 * tracked value has a 1 somewhere in that mask. The GuessAcc instance is shared from outside, so
 * its Status, AccKnownMask and AccValue must already describe the accumulator before this store
 * when Execute runs.
 */
namespace Quaneno.Assembly.Asm.Service.TELTENIX {
    using Quaneno.Assembly.Asm.TELTENIX.Expressions;
    using Quaneno.Assembly.Chips;

    internal class OPMDFrequencyDivideRule : TELTENIXInstructionRuleBase {
        private readonly IAssemblingContext context;
        /// <summary>
        /// Selects bits 4 to 6 (0x70).
        /// </summary>
        private const int FREQ_DIVIDE_MASK = 0b01110000;
        private const int OPMD_ADDR = 0x17;
        private readonly GuessAcc guessAcc;

        public OPMDFrequencyDivideRule(GuessAcc guessAcc, IAssemblingContext context) {
            this.guessAcc = guessAcc;
            this.context = context;
        }

        public override void Execute(ISrcLoc srcLoc, ITelteNixInstruction instruction, IExpression[] expressions) {
            if (this.InstructionIs(instruction, "sta")) {
                // Nothing is checked while no accumulator bit is known, or when the instruction
                // has other than exactly one operand.
                if (this.guessAcc.Status.HasFlag(GuessAcc.AccStatus.SomeBitKnown) && expressions.Length == 1) {
                    if (expressions[0] is DirectValueAddressingExpression rop1) {
                        var opmdLoc = rop1.EvalAsNumber(context);
                        // An operand that fails to evaluate gives no message.
                        if (opmdLoc.EvalOk && opmdLoc.ResultAsNumber.Number == OPMD_ADDR) {
                            // The two tests are separate: with AccKnownMask 0x30 and AccValue 0x10
                            // both are nonzero and E11108 is raised; with AccValue 0x00 nothing is
                            // raised.
                            if ((this.guessAcc.AccKnownMask & FREQ_DIVIDE_MASK) != 0 &&
                                (this.guessAcc.AccValue & FREQ_DIVIDE_MASK) != 0) {
                                this.context.AddMessage(srcLoc, MessageCode.E11108);
                            }
                        }
                    }
                }
            }
        }
    }
}
