/*
 * When a pin's UH trigger mode changes, re-runs the NY2 IR trigger-mode rule on that pin. The
 * option is passed as NY2Option and the pin as NY2Pin, or null when it is absent.
 */
using Quaneno.Bin.Core.Options;
namespace Quaneno.QTone.Core.Rules
{
    /// <summary>
    ///     修改Pin的UH屬性規則
    /// </summary>
    class NY2DARule_PIN_UH_Changed : AbstractPinRule<PinTriggerMode2>
    {
        public NY2DARule_PIN_UH_Changed(QToneProject project)
            : base(project)
        {
        }

        public override void Excuse()
        {
            var option = Project.Option as NY2Option;
            var pin = Project.Pins.ContainsKey(Pin) ? Project.Pins[Pin] as NY2Pin : null;
            NY2DARule.PIN_TriggerMode_IR_Rule(option, pin);
        }
    }
}
