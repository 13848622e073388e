/*
 * Reacts to a pin's IO mode change by re-running the NY2 option and pin rules against that pin,
 * then rebuilding the pin's output-signal choices in every main-table step. Nothing happens unless
 * the option is an NY2Option and the pin exists as an NY2Pin. When the new mode is Input and the
 * pin's second output signal is not enabled, each step's output signal for the pin is cleared to
 * None.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.QTone.Core.Collection;
namespace Quaneno.QTone.Core.Rules
{
    /// <summary>
    ///     修改Pin的IOMode屬性規則
    /// </summary>
    internal class NY2DARule_IOMode_Changed : AbstractPinRule<PinIoModeType>
    {
        public NY2DARule_IOMode_Changed(QToneProject project)
            : base(project)
        {
        }

        public override void Excuse()
        {
            var option = Project.Option as NY2Option;
            var pin = Project.Pins.ContainsKey(Pin) ? Project.Pins[Pin] as NY2Pin : null;
            if (option == null || pin == null)
            {
                return;
            }

            NY2DARule.OPTION_PowerOnPlay_Rule(option, pin);
            NY2DARule.PIN_TriggerMode_EL_Rule(option, pin);
            NY2DARule.PIN_TriggerMode_UH_Rule(option, pin);
            NY2DARule.PIN_TriggerMode_IR_Rule(option, pin);
            NY2DARule.PIN_InputType_Rule(option, pin);
            NY2DARule.PIN_Debounce_Rule(option, pin);
            NY2DARule.PIN_OutputType_Rule(option, pin);
            NY2DARule.PIN_ConnectedType_Rule(option, pin);
            NY2DARule.OutputSignal_Rule(option, pin);
            foreach (var step in Project.Sentences[StepTableType.Main])
            {
                // The last argument is true only for pin B while internal feedback is Off.
                GlobalRule.ModifyOutputSignalList(Project.Chip.ICSeries, step, pin, option.InternalFeedback.Value == SwitchType.Off && pin.PinType == PinType.B);

                if (Value == PinIoModeType.Input && !pin.OutputSignalEnabled2)
                {
                    step.OutputSignal[Pin].Value = StepOutputSignalType.None;
                }
            }
        }
    }
}
