/*
 * When the edge-loop mode switch changes, this rule re-applies several option rules, then the
 * trigger-function rule for pin P0, then the IO-mode and trigger-mode rules on every NY2Pin. It
 * needs both an NY2Option and a P0 entry that is an NY2Pin; otherwise nothing is done.
 */
using Quaneno.Bin.Core.Options;
using System.Linq;

namespace Quaneno.QTone.Core.Rules
{
    /// <summary>
    /// 邊緣型號循環模式 變更事件
    /// </summary>
    internal class NY2BARule_EdgeLoop_Changed : AbstractRule<Quaneno.Bin.Core.Options.SwitchType>
    {
        public NY2BARule_EdgeLoop_Changed(QToneProject project) : base(project)
        { }

        public override void Excuse()
        {
            var option = this.Project.Option as NY2Option;
            // The ContainsKey check avoids indexing a missing P0. A P0 of another pin type also
            // gives null.
            var pin = this.Project.Pins.ContainsKey(PinType.P0) ? this.Project.Pins[PinType.P0] as NY2Pin : null;

            if (option != null && pin != null)
            {
                NY2BARule.OPTION_Toggle_Rule(this.Project, option);
                NY2BARule.OPTION_Toggle_Key_Rule(this.Project, option);
                NY2BARule.OPTION_LoopOnOff_Rule(option);
                NY2BARule.OPTION_AlarmSnooze_Rule(option);
                NY2BARule.OPTION_VoiceSelect_Rule(option);
                
                // Only P0 gets the trigger-function rule; every pin, P0 included, gets the per-pin
                // rules below.
                NY2BARule.PIN_TriggerFunciton_Rule(option, pin);
                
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
