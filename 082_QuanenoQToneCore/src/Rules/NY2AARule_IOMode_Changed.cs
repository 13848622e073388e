/*
 * Re-applies the NY2 option and pin rules after a pin's IO mode changes, then refreshes that pin's
 * output-signal choices in every main-table step and the reset setting of every NY2 pin. Nothing
 * runs unless the project option is an NY2Option and the changed pin exists as an NY2Pin.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.QTone.Core.Factory;
using System.Linq;

namespace Quaneno.QTone.Core.Rules
{
    internal class NY2AARule_IOMode_Changed : AbstractPinRule<PinIoModeType>
    {
        public NY2AARule_IOMode_Changed(QToneProject project) : base(project)
        {

        }
        public override void Excuse()
        {
            var option = this.Project.Option as NY2Option;
            var pin = this.Project.Pins.ContainsKey(Pin) ? this.Project.Pins[Pin] as NY2Pin : null;
            if (option != null && pin != null)
            {
                NY2AARule.OPTION_Toggle_Key_Rule(this.Project, option);
                NY2AARule.PIN_TriggerMode_EL_Rule(option, pin);
                NY2AARule.PIN_TriggerMode_UH_Rule(option, pin);
                NY2AARule.PIN_TriggerMode_IR_Rule(option, pin);
                NY2AARule.PIN_InputType_Rule(option, pin);
                NY2AARule.PIN_Debounce_Rule(option, pin);
                NY2AARule.PIN_OutputType_Rule(option, pin);
                NY2AARule.PIN_ConnectedType_Rule(option, pin);
                NY2AARule.OutputSignal_Rule(option, pin);
                NY2AARule.SENTENCE_SentenceRange_Rule(option, pin);

                // Each main step's output-signal list for this pin is rebuilt. The last flag is
                // true only for pin P1 with internal feedback OFF.
                foreach (var step in this.Project.Sentences[StepTableType.Main])
                {
                    GlobalRule.ModifyOutputSignalList(this.Project.Chip.ICSeries, step, pin, option.InternalFeedback.Value == SwitchType.OFF && pin.PinType == PinType.P1);
                    // A pin turned to Input with OutputSignalEnabled2 false can no longer drive a
                    // step signal, so the step's value is reset to None.
                    if (Value == PinIoModeType.Input && !pin.OutputSignalEnabled2)
                    {
                        step.OutputSignal[Pin].Value = StepOutputSignalType.None;
                    }
                }

                foreach (var localPin in this.Project.Pins.Select(localPin => localPin.Value).OfType<NY2Pin>())
                {
                    NY2AARule.PIN_ResetOnOff_Rule(this.Project, option, localPin);
                }
            }
        }

    }
}
