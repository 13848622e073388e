/*
 * When toggle on/off changes, re-runs the edge-loop option rule. It then re-runs the toggle-key
 * rule for the SW0 pin, if one exists.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Core.Factory;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    class NY3LARule_ToggleOnOffChanged:AbstractRule<SwitchType>
    {
        public NY3LARule_ToggleOnOffChanged(QSpeechProject project)
            : base(project) { }

        public override void Excuse()
        {
            var option = (NY3Option)this.Project.Option;
            NY3LARule.OPTION_EdgeLoopRule(option);
            NY3Pin pin = null;
            if (OptionFactory.TryGetPin(this.Project.Pins, PinType.SW0, out pin))
            {
                NY3LARule.OPTION_ToggleKeyRule(option, pin);
            }
        }
    }
}
