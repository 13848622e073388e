/*
 * When the toggle key pin changes, this rule re-applies the alarm-snooze and voice-select option
 * rules, then four per-pin rules on every NY2Pin.
 */
using Quaneno.Bin.Core.Options;
using System.Linq;

namespace Quaneno.QTone.Core.Rules
{
    /// <summary>
    /// 動態切換設定 設定鍵變更
    /// </summary>
    internal class NY2BARule_Toggle_Key_Changed : AbstractRule<PinType>
    {
        public NY2BARule_Toggle_Key_Changed(QToneProject project) : base(project)
        { }

        public override void Excuse()
        {
            var option = this.Project.Option as NY2Option;

            // These two calls come before the null check, so they receive null when the project
            // option is not an NY2Option.
            NY2BARule.OPTION_AlarmSnooze_Rule(option);

            NY2BARule.OPTION_VoiceSelect_Rule(option);
            if (option != null)
            {
                // Only the per-pin loop depends on the option check.
                var pins = this.Project.Pins.Select(localPin => localPin.Value).OfType<NY2Pin>();

                foreach (var pin in pins)
                {
                    NY2BARule.PIN_PinIOMode_Rule(option, pin);
                    NY2BARule.PIN_TriggerMode_EL_Rule(option, pin);
                    NY2BARule.PIN_TriggerMode_UH_Rule(option, pin);
                    NY2BARule.PIN_TriggerMode_IR_Rule(option, pin);
                }
            }
        }
    }
}
