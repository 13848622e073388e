/*
 * Reapplies pin 0's rules when a pin's IO mode changes. Output type, input type, trigger function,
 * debounce and trigger mode are recomputed for pin 0, and the sentence list is rebuilt. Then each
 * OKY1 step has its output signal for the changed pin refreshed, enabled only when that pin is in
 * PIN_MODE_1. If the project has no pin 0, nothing runs.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Core.Factory;

namespace Quaneno.QSpeech.Core.Rules.NY3 {
    internal class NY3ACRule_IOModeChanged : AbstractPinRule<PinIoModeType> {
        public NY3ACRule_IOModeChanged(QSpeechProject project) :
            base(project) {
        }

        public override void Excuse() {
            var option = (NY3Option)Project.Option;

            // IO 가 1개(PIN0)이므로...
            if (!OptionFactory.TryGetPin<NY3Pin>(Project.Pins, PinType.PIN0, out var pin0))
                return;

            NY3ACRule.OutputTypeRule(pin0, Project.Chip.Value);
            // The last argument is true only when the mode really changed. During the run-all
            // replay ExValue equals Value, so it is false there.
            NY3ACRule.InputTypeRule(pin0, option, ExValue != Value);  // InputType Setting
            NY3ACRule.TriggerFunctionRule(pin0); // PIN_TriggerFunciton 설정
            NY3ACRule.DebounceRule(pin0);        // Debounce 설정
            NY3ACRule.TriggerModeRule(pin0, option); // PIN_TriggerMode 설정(Loop에서 사용)

            // PowerOnPlay에 선언되어있는 Role입니다만, 재생을 위한 문장리스트를 초기화 합니다.
                NY3ACRule.SentenceRule(Project);

            foreach (var step in Project.Sentences[StepTableType.OKY1]) { 
                if (OptionFactory.TryGetPin<NY3Pin>(Project.Pins, Pin, out var nPin))
                    GlobalRule_NY3B.ModifyOutputSignalList_1(Project.Chip.ICSeries, step, nPin);
                step.OutputSignal[Pin].Enabled = Project.Pins[Pin].IO.Value == PinIoModeType.PIN_MODE_1;

                // Switching to PIN_MODE_0 also clears the step's signal for this pin to None,
                // besides disabling it.
                if (Value == PinIoModeType.PIN_MODE_0) {
                    step.OutputSignal[Pin].Value = StepOutputSignalType.None;
                }
            }
        }
    }
}
