/*
 * Runs the frequency-divide rules and then the accumulator tracker on each instruction.
 */
using Quaneno.Assembly.Chips;
using Quaneno.Core;

namespace Quaneno.Assembly.Asm.Service.TELTENIX {
    /// <summary>
    /// Runs the TELTENIX instruction checks; the LP rule exists only for the Ny8aL, Ny8aN and Ny8aN5
    /// bodies.
    /// </summary>
    class TELTENIXInstructionService : INY8LInstructionService {
        GuessAcc guessAcc;
        OPMDFrequencyDivideRule opmdRule;
        OPMDFrequencyDivideRuleLP opmdNopRule;
        
        public TELTENIXInstructionService(IAssemblingContext context)
        {
            guessAcc = new GuessAcc();
            // The rule shares this GuessAcc. Because guessAcc.Execute runs last, the rule sees the
            // accumulator state left by earlier instructions, not by the current one.
            opmdRule = new OPMDFrequencyDivideRule(guessAcc, context);

            switch (context.Config.IcBody) {
                case MaskRomId.Ny8aL:
                case MaskRomId.Ny8aN:
                case MaskRomId.Ny8aN5:
                    opmdNopRule = new OPMDFrequencyDivideRuleLP(context);
                    break;
            }


        }
        public void Execute(ISrcLoc srcLoc, ITelteNixInstruction instruction, IExpression[] expressions)
        {
            opmdRule.Execute(srcLoc, instruction, expressions);

            // For any other IC body, opmdNopRule stays null, so this check is needed.
            if(opmdNopRule!=null)
                opmdNopRule.Execute(srcLoc,instruction, expressions);

            guessAcc.Execute(srcLoc, instruction, expressions);
        }

 
    }

}
