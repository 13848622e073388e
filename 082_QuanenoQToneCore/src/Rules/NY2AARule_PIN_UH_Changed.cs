/*
 * Re-runs NY2AARule.PIN_TriggerMode_IR_Rule when a pin's UH trigger mode changes, passing the
 * option cast to NY2Option and the pin looked up by Pin; either is null when the cast or lookup
 * fails.
 */
using Quaneno.Bin.Core.Options;

namespace Quaneno.QTone.Core.Rules
{
    internal class NY2AARule_PIN_UH_Changed : AbstractPinRule<PinTriggerMode2>
    {

        public NY2AARule_PIN_UH_Changed(QToneProject project) : base(project)
        {

        }
        public override void Excuse()
        {
            var option = this.Project.Option as NY2Option;
            var pin = this.Project.Pins.ContainsKey(Pin) ? this.Project.Pins[Pin] as NY2Pin : null;
            NY2AARule.PIN_TriggerMode_IR_Rule(option, pin);
        }
    }
}
