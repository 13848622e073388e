/*
 * When power-on play changes, reapplies the power-on loop option rule, then pin 0's IO mode, then
 * the sentence list, in that order. If the project has no pin 0, none of these run.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Core.Factory;

namespace Quaneno.QSpeech.Core.Rules.NY3 {
    internal class NY3ACRule_PowerOnPlay : AbstractRule<SwitchType> {
        public NY3ACRule_PowerOnPlay(QSpeechProject project) :
            base(project) {
        }

        public override void Excuse() {
            var option = (NY3Option)Project.Option;

            if (!OptionFactory.TryGetPin<NY3Pin>(Project.Pins, PinType.PIN0, out var pin0))
                return;

            NY3ACRule.OPTION_PowerOnLoopRule(option);
            NY3ACRule.IOModeRule(pin0, option);  // PIN_MODE_0 에서 사용
            NY3ACRule.SentenceRule(Project);     // PIN_MODE_0 에서 사용
        }
    }
}
