/*
 * Re-applies nine option rules, then one of two toggle-key rules, then the IO-mode rule and three
 * trigger-mode rules on each NY2Pin. Which toggle-key rule runs is chosen by comparing
 * opt.ToggleOnOff.Key with this rule's Option. Nothing runs unless the project option is an
 * NY2Option.
 */
using Quaneno.Bin.Core.Options;
using System.Linq;

namespace Quaneno.QTone.Core.Rules
{
    using IPin = NY2Pin;

    internal class NY2CARule_Toggle_Key_Changed : AbstractRule<PinType>
    {
        public NY2CARule_Toggle_Key_Changed(QToneProject project) : base(project) { }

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
                NY2CARule.OPTION_MatrixCombination_Rule(Project, opt);
                NY2CARule.OPTION_LoopEnd_Rule(opt);

                // The 2nd-key rule runs when ToggleOnOff.Key equals Option, otherwise the 1st-key
                // rule. For example, if Option is C and the key is C, the 2nd rule runs; if the
                // key is B, the 1st rule runs.
                if (opt.ToggleOnOff.Key.Equals(Option))
                    NY2CARule.OPTION_Toggle_Key_2nd_Rule(Project, opt);
                else
                    NY2CARule.OPTION_Toggle_Key_1st_Rule(Project, opt);

                // Only NY2Pin values reach these four rules, after the chosen toggle-key rule.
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
