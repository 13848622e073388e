/*
 * Re-runs the option rules that depend on the edge-loop switch: toggle on/off, loop on/off, then
 * loop end, all against the project's NY3 option.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Core.Factory;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    class NY3LARule_EdgeLoopChanged:AbstractRule<SwitchType>
    {
        public NY3LARule_EdgeLoopChanged(QSpeechProject project)
            : base(project) { }

        public override void Excuse()
        {
            var option = (NY3Option)this.Project.Option;
            NY3LARule.OPTION_ToggleOnOffRule(option);
            NY3LARule.OPTION_LoopOnOffRule(option);
            NY3LARule.OPTION_LoopEndRule(option);
            NY3Pin pin = null;
            // The SW0 pin's toggle-key and trigger-function rules run only when the pin table
            // holds an SW0 pin; otherwise only the option-level rules apply.
            if (OptionFactory.TryGetPin(this.Project.Pins, PinType.SW0, out pin))
            {
                NY3LARule.OPTION_ToggleKeyRule(option, pin);
                NY3LARule.PIN_TriggerFunctionRule(option, pin);
            }
        }
    }
}
