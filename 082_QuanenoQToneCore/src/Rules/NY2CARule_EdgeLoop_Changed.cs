/*
 * Re-applies a fixed set of NY2CARule checks to the project, but only when the project's Option is
 * an NY2Option; otherwise it does nothing. Twelve option-level rules run first, in a fixed order,
 * on that option. Then pins A and F get the trigger-function rule. Last, every NY2Pin in the
 * project gets the IO-mode rule and the EL, UH and IR trigger-mode rules.
 */
using Quaneno.Bin.Core.Options;
using System.Linq;

namespace Quaneno.QTone.Core.Rules
{
    using IPin = NY2Pin;

    internal class NY2CARule_EdgeLoop_Changed : AbstractRule<SwitchType>
    {
        public NY2CARule_EdgeLoop_Changed(QToneProject project) : base(project) { }

        public override void Excuse()
        {
            var opt = Project.Option as NY2Option;

            if (opt != null)
            {
                NY2CARule.OPTION_AlarmSnooze_Rule(Project, opt);
                NY2CARule.OPTION_AlarmSnooze_Key_Rule(Project, opt);
                NY2CARule.OPTION_ModeSwitch_Rule(Project, opt);
                NY2CARule.OPTION_ModeSwitch_Key_Rule(Project, opt);
                NY2CARule.OPTION_MotorRecover_Rule(Project, opt);
                NY2CARule.OPTION_MotorRecover_OutputPin_Rule(opt);
                NY2CARule.OPTION_MotorRecover_InputPin_Rule(Project, opt);
                NY2CARule.OPTION_Toggle_Rule(Project, opt);
                NY2CARule.OPTION_MatrixCombination_Rule(Project, opt);
                NY2CARule.OPTION_Toggle_Key_Rule(Project, opt);
                NY2CARule.OPTION_LoopOnOff_Rule(opt);
                NY2CARule.OPTION_LoopEnd_Rule(opt);

                foreach (var pin in new[] { PinType.A, PinType.F })
                {
                    // A key missing from Pins, or a value that is not an NY2Pin, yields null and
                    // that pin is skipped, so a project without A or F still passes through.
                    var iPin = Project.Pins.ContainsKey(pin) ? Project.Pins[pin] as IPin : null;
                    if (iPin != null)
                        NY2CARule.PIN_TriggerFunciton_Rule(opt, iPin);
                }

                // OfType drops values that are not NY2Pin, including nulls, and this loop starts
                // only after all option rules have run.
                foreach (var pin in Project.Pins.Select(localPin => localPin.Value).OfType<IPin>())
                {
                    NY2CARule.PIN_PinIOMode_Rule(opt, pin);
                    NY2CARule.PIN_TriggerMode_EL_Rule(opt, pin);
                    NY2CARule.PIN_TriggerMode_UH_Rule(opt, pin);
                    NY2CARule.PIN_TriggerMode_IR_Rule(opt, pin);
                }
            }
        }
    }
}
