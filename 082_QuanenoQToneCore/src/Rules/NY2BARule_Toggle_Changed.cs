/*
 * When the toggle switch changes, this rule re-applies the toggle-key and edge-loop option rules,
 * then the alarm-snooze and voice-select rules. It then applies the IO-mode, UH and IR
 * trigger-mode rules to every NY2Pin. Nothing runs without an NY2Option.
 */
using Quaneno.Bin.Core.Options;
using System.Linq;

namespace Quaneno.QTone.Core.Rules
{
    /// <summary>
    /// 動態切換設定 變更事件
    /// </summary>
    internal class NY2BARule_Toggle_Changed : AbstractRule<Quaneno.Bin.Core.Options.SwitchType>
    {
        public NY2BARule_Toggle_Changed(QToneProject project) : base(project)
        { }

        public override void Excuse()
        {
            var option = this.Project.Option as NY2Option;

            if (option != null)
            {
                // The two rules that take the project run before the two that read only the
                // option.
                NY2BARule.OPTION_Toggle_Key_Rule(this.Project, option);
                NY2BARule.OPTION_EdgeLoop_Rule(this.Project, option);

                NY2BARule.OPTION_AlarmSnooze_Rule(option);
                NY2BARule.OPTION_VoiceSelect_Rule(option);
                
                var pins = this.Project.Pins.Select(localPin => localPin.Value).OfType<NY2Pin>();

                foreach (var localPin in pins)
                {
                    // Only three per-pin rules run here; the EL trigger-mode rule is not part of
                    // this set.
                    NY2BARule.PIN_PinIOMode_Rule(option, localPin);
                    NY2BARule.PIN_TriggerMode_UH_Rule(option, localPin);
                    NY2BARule.PIN_TriggerMode_IR_Rule(option, localPin);
                }
            }
        }
    }
}
