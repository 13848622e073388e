/*
 * When the project option is an NY2Option, re-runs the matrix-combination option rule, then the UH
 * trigger-mode, reset and both sentence-range rules on each NY2Pin.
 */
using Quaneno.Bin.Core.Options;
using System.Linq;

namespace Quaneno.QTone.Core.Rules
{
    using IPin = NY2Pin;

    internal class NY2CARule_InternalFeedback_Key_Changed : AbstractRule<PinType>
    {
        public NY2CARule_InternalFeedback_Key_Changed(QToneProject project) : base(project) { }

        public override void Excuse()
        {
            var opt = Project.Option as NY2Option;

            if (opt != null)
            {
                NY2CARule.OPTION_MatrixCombination_Rule(Project, opt);

                foreach (var pin in Project.Pins.Select(localPin => localPin.Value).OfType<IPin>())
                {
                    NY2CARule.PIN_TriggerMode_UH_Rule(opt, pin);
                    NY2CARule.PIN_ResetOnOff_Rule(Project, opt, pin);
                    NY2CARule.SENTENCE_SentenceRange_Rule(opt, pin);
                    NY2CARule.SENTENCE_Matrix_SentenceRange_Rule(opt, pin);
                }
            }

            // Sits outside the option check, so the OKY step-table rule runs even when Option is
            // not an NY2Option, and always after the pin loop.
            NY2CARule.OKYStepTableRule(Project);
        }
    }
}
