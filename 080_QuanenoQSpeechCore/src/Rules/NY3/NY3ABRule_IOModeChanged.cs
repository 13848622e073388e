/*
 * Reacts to a change of a pin's IO mode by re-running pin A's chain of NY3ABRule rules in a fixed
 * order, then updating the changed pin's output signal in every LSB step. Without pin A nothing
 * runs at all, not even the step updates for the changed pin. The cast throws when the project
 * option is not an NY3Option.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Core.Factory;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    internal class NY3ABRule_IOModeChanged : AbstractPinRule<PinIoModeType>
    {
        public NY3ABRule_IOModeChanged(QSpeechProject project) : base(project) { }

        public override void Excuse()
        {
            NY3Option option = (NY3Option)Project.Option;
            if (OptionFactory.TryGetPin(Project.Pins, PinType.A, out NY3Pin pin) == false)
            {
                return;
            }
            NY3ABRule.IOModeRule(option, pin);
            NY3ABRule.OutputSignalRule(pin);
            NY3ABRule.OutputTypeRule(pin, Project.Chip.Value);
            NY3ABRule.InputTypeRule(pin);
            NY3ABRule.TriggerFunctionRule(pin);
            NY3ABRule.DebounceRule(pin);
            NY3ABRule.TriggerModeRule(pin, option);
            NY3ABRule.SentenceRule(Project);

            // Only a real change resets the input type to H. NY3ABRule_RunAllRule sets Value and
            // ExValue to the same value, so a full re-run keeps the current input type.
            if (pin.InputOption.InputType.Enabled && Value != ExValue)
            {
                pin.InputOption.InputType.Value = PinInputType.H;
            }

            foreach (NY3Step step in Project.Sentences[StepTableType.LSB])
            {
                if (OptionFactory.TryGetPin(Project.Pins, Pin, out pin))
                {
                    GlobalRule_NY3B.ModifyOutputSignalList_1(Project.Chip.ICSeries, step, pin);
                }
                // A step's signal for this pin stays editable only while the pin is an output;
                // switching to input also clears it to None.
                step.OutputSignal[Pin].Enabled = Project.Pins[Pin].IO.Value == PinIoModeType.OUTPUT;
                if (Value == PinIoModeType.INPUT)
                {
                    step.OutputSignal[Pin].Value = StepOutputSignalType.None;
                }
            }
        }
    }
}
