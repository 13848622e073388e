/*
 * When a pin's trigger function changes, this rule re-applies the reset on/off rule to that pin
 * and then the edge-loop option rule. A missing or non-NY2 pin, or a non-NY2 option, skips both.
 */
using Quaneno.Bin.Core.Options;

namespace Quaneno.QTone.Core.Rules
{
    /// <summary>
    /// 邊緣型號替代功能模式 變更事件 規則
    /// </summary>
    internal class NY2BARule_PIN_TriggerFunction_Changed : AbstractPinRule<Quaneno.Bin.Core.Options.PinTriggerFunciton>
    {
        public NY2BARule_PIN_TriggerFunction_Changed(QToneProject project) : base(project)
        { }

        public override void Excuse()
        {
            var option = this.Project.Option as NY2Option;
            // Pin, inherited from AbstractPinRule, selects which project pin is looked up.
            var pin = this.Project.Pins.ContainsKey(Pin) ? this.Project.Pins[Pin] as NY2Pin : null;

            if (option != null && pin != null)
            {
                NY2BARule.PIN_ResetOnOff_Rule(this.Project, option, pin);
                NY2BARule.OPTION_EdgeLoop_Rule(this.Project, option);
            }
        }
    }
}
