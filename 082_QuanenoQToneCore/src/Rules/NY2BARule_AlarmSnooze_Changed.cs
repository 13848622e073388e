/*
 * When the alarm-snooze switch changes, this rule re-runs a fixed set of option and sentence rules
 * from NY2BARule against the project. It then walks every NY2Pin in the project and re-applies
 * four per-pin trigger and IO rules to each one. Nothing runs unless the project's Option is an
 * NY2Option.
 */
using Quaneno.Bin.Core.Options;
using System.Linq;

namespace Quaneno.QTone.Core.Rules
{
    /// <summary>
    /// 預約重撥設定 修改事件
    /// </summary>
    internal class NY2BARule_AlarmSnooze_Changed : AbstractRule<Quaneno.Bin.Core.Options.SwitchType>
    {
        public NY2BARule_AlarmSnooze_Changed(QToneProject project) : base(project)
        { }

        public override void Excuse()
        {
            // The "as" cast yields null for any other option type, and the check below then skips
            // every rule.
            var option = this.Project.Option as NY2Option;

            if (option != null)
            {
                NY2BARule.OPTION_Toggle_Rule(this.Project, option);
                NY2BARule.OPTION_EdgeLoop_Rule(this.Project, option);
                NY2BARule.OPTION_Toggle_Key_Rule(this.Project, option);
                NY2BARule.SENTENCE_JumpSentences_Rule(this.Project, option);
                NY2BARule.SENTENCE_POPSentences_Rule(this.Project, option);
                NY2BARule.OPTION_PowerOnPlay_Rule(option);

                // OfType<NY2Pin> drops pin values of other types and null values, so the loop sees
                // only NY2 pins.
                var pins = this.Project.Pins.Select(localPin => localPin.Value).OfType<NY2Pin>();

                foreach (var localPin in pins)
                {
                    NY2BARule.PIN_PinIOMode_Rule(option, localPin);
                    NY2BARule.PIN_TriggerMode_EL_Rule(option, localPin);
                    NY2BARule.PIN_TriggerMode_UH_Rule(option, localPin);
                    NY2BARule.PIN_TriggerMode_IR_Rule(option, localPin);
                }
            }
        }
    }
}
