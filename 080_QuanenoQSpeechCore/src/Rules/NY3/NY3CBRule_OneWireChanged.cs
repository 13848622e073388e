/*
 * After one-wire mode changes, re-runs the one-wire, one-wire input, toggle, internal-feedback,
 * maximum sentence count and POP range rules. It then rechecks sentence ranges for each NY3CB pin
 * and reapplies the output-type rule on A3 and B1. Last, it runs the sentence-change rule and
 * recomputes the total ROM size.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Core.Collection;
using Quaneno.QSpeech.Core.Factory;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    /// <summary>
    /// 1線改變法規
    /// </summary>
    internal class NY3CBRule_OneWireChanged: AbstractRule<SwitchType>
    {
        public NY3CBRule_OneWireChanged(QSpeechProject project) : base(project)
        {
        }

        public override void Excuse()
        {
            NY3Option option = (NY3Option)Project.Option;

            NY3CBRule.OPTION_OneWireRule(Project);
            NY3CBRule.OPTION_OneWire_InputRule(Project);
            NY3CBRule.OPTION_ToggleOnOffRule(Project);
            NY3CBRule.OPTION_InternalFeedbackRule(option);
            NY3CBRule.SENTENCE_MaxSentenceCountRule(Project);
            NY3CBRule.SENTENCE_POP_RangeRule(Project);

            // The pin list comes from the NY3CB series definition, not from the project's own
            // pins.
            foreach (PinType pin in OptionFactory.GetList<PinType>(ChipSeries.NY3CB, ItemType.Pins))
            {
                NY3CBRule.SENTENCE_PIN_RangeRule(pin, Project);
            }

            // TryGetPin skips either pin when the project does not contain it.
            foreach (PinType pin in new PinType[] { PinType.PinA3, PinType.PinB1 })
            {
                NY3Pin p;
                if (OptionFactory.TryGetPin(Project.Pins, pin, out p))
                {
                    NY3CBRule.PIN_OutputTypeRule(p, Project);
                }
            }

            // The sentence-change rule runs inline on the same project before the ROM total is
            // taken.
            new NY3CBRule_SentenceChange(Project).Excuse();

            Project.CaculateTotalRomSize();
        }
    }
}
