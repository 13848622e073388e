using Quaneno.Core;
using Quaneno.QCode.Compiler.NY45.Model.Steps;

namespace Quaneno.QCode.Compiler.NY45.Model
{
    /// <summary>
    /// Finds the paths that play tones, for the tone output switches of the NY5A kernel.
    /// </summary>
    class ToneAnalyzer
    {
        private readonly QCodeProgramOld prog;

        public ToneAnalyzer(QCodeProgramOld prog)
        {
            this.prog = prog;
        }

        /// <summary>
        /// Every tone play step sets the tone output flag of its path (FG, BG1 or BG2), and the
        /// PlayTS form its S flag too; flags are only set, never cleared.
        /// </summary>
        public void analyze()
        {
            this.prog.Accept(new ToneStepWalker(this.prog));
        }

        private class ToneStepWalker : QCodeModelWalker
        {
            private readonly QCodeProgramOld prog;

            public ToneStepWalker(QCodeProgramOld prog)
            {
                this.prog = prog;
            }

            public override void VisitStep(IQCodeStep step)
            {
                var tone = step as StepSystemFunctionPlayT;
                if (tone == null)
                    return;

                if (tone.IsBg1)
                {
                    prog.hasBg1ToneOutput = true;
                    if (tone.SMode) prog.hasBg1ToneSOutput = true;
                }
                else if (tone.IsBg2)
                {
                    prog.hasBg2ToneOutput = true;
                    if (tone.SMode) prog.hasBg2ToneSOutput = true;
                }
                else
                {
                    prog.hasFgToneOutput = true;
                    if (tone.SMode) prog.hasFgToneSOutput = true;
                }
            }
        }
    }
}
