/*
 * When the project option is an NY2Option, runs the toggle-key rule, then nine more option rules.
 * After that, the IO-mode rule and the UH and IR trigger-mode rules run on each NY2Pin; the EL
 * trigger-mode rule is not part of this pass.
 */
using Quaneno.Bin.Core.Options;
using System.Linq;

namespace Quaneno.QTone.Core.Rules
{
    using IPin = NY2Pin;

    internal class NY2CARule_Toggle_Changed : AbstractRule<SwitchType>
    {
        public NY2CARule_Toggle_Changed(QToneProject project) : base(project) { }

        public override void Excuse()
        {
            var opt = Project.Option as NY2Option;

            if (opt != null)
            {
                // The toggle-key rule comes first, so the alarm-snooze, mode-switch,
                // motor-recover, edge-loop and matrix rules run against the option as it leaves
                // it.
                NY2CARule.OPTION_Toggle_Key_Rule(Project, opt);
                NY2CARule.OPTION_AlarmSnooze_Rule(Project, opt);
                NY2CARule.OPTION_AlarmSnooze_Key_Rule(Project, opt);
                NY2CARule.OPTION_ModeSwitch_Rule(Project, opt);
                NY2CARule.OPTION_ModeSwitch_Key_Rule(Project, opt);
                NY2CARule.OPTION_MotorRecover_Rule(Project, opt);
                NY2CARule.OPTION_MotorRecover_OutputPin_Rule(opt);
                NY2CARule.OPTION_MotorRecover_InputPin_Rule(Project, opt);
                NY2CARule.OPTION_EdgeLoop_Rule(Project, opt);
                NY2CARule.OPTION_MatrixCombination_Rule(Project, opt);

                // OfType skips values that are not NY2Pin, and the pin rules run only after every
                // option rule.
                foreach (var pin in Project.Pins.Select(localPin => localPin.Value).OfType<IPin>())
                {
                    NY2CARule.PIN_PinIOMode_Rule(opt, pin);
                    NY2CARule.PIN_TriggerMode_UH_Rule(opt, pin);
                    NY2CARule.PIN_TriggerMode_IR_Rule(opt, pin);
                }
            }
        }
    }
}
