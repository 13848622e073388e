/*
 * When the power-on loop switch changes, recomputes pin 0's trigger mode from the NY3 options; if
 * the project has no pin 0, the rule does nothing.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Core.Factory;

namespace Quaneno.QSpeech.Core.Rules.NY3 {
    internal class NY3ACRule_PowerOnLoop : AbstractRule<SwitchType> {
        public NY3ACRule_PowerOnLoop(QSpeechProject project) :
            base(project) {
        }

        public override void Excuse() {
            if (OptionFactory.TryGetPin<NY3Pin>(Project.Pins, PinType.PIN0, out var pin0)) {
                // PIN_TriggerMode 설정(Loop에서 사용)
                NY3ACRule.TriggerModeRule(pin0, (NY3Option)Project.Option);
            }
        }
    }
}
