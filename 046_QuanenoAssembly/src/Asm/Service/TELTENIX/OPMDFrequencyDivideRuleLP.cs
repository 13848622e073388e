/*
 * Reports I65537 for every sta instruction whose single operand is a direct address evaluating to
 * 0x17. Unlike OPMDFrequencyDivideRule it uses no accumulator tracking, so the message comes
 * whatever value is being stored.
 */
namespace Quaneno.Assembly.Asm.Service.TELTENIX {
    using Quaneno.Assembly.Asm.TELTENIX.Expressions;
    using Quaneno.Assembly.Chips;

    internal class OPMDFrequencyDivideRuleLP : TELTENIXInstructionRuleBase {
        private readonly IAssemblingContext context;
        private const int OPMD_ADDR = 0x17;

        public OPMDFrequencyDivideRuleLP(IAssemblingContext context) {
            this.context = context;
        }

        public override void Execute(ISrcLoc srcLoc, ITelteNixInstruction instruction, IExpression[] expressions) {
            if (this.InstructionIs(instruction, "sta")) {
                if (expressions.Length == 1) {
                    if (expressions[0] is DirectValueAddressingExpression rop1) {
                        var opmdLoc = rop1.EvalAsNumber(context);
                        // An operand that fails to evaluate, or any other address, produces no
                        // message.
                        if (opmdLoc.EvalOk && opmdLoc.ResultAsNumber.Number == OPMD_ADDR) {
                            this.context.AddMessage(srcLoc, MessageCode.I65537);
                        }
                    }
                }
            }
        }
    }
}
