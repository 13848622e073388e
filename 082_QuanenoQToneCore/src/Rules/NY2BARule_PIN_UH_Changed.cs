/*
 * When a pin's UH trigger mode changes, this rule re-applies the IR trigger-mode rule to that pin.
 */
using Quaneno.Bin.Core.Options;

namespace Quaneno.QTone.Core.Rules
{
    /// <summary>
    /// 上昇保持循環設定模式 變更事件 規則
    /// </summary>
    internal class NY2BARule_PIN_UH_Changed : AbstractPinRule<Quaneno.Bin.Core.Options.PinTriggerMode2>
    {
        public NY2BARule_PIN_UH_Changed(QToneProject project) : base(project)
        { }

        public override void Excuse()
        {
            var option = this.Project.Option as NY2Option;
            var pin = this.Project.Pins.ContainsKey(Pin) ? this.Project.Pins[Pin] as NY2Pin : null;
            
            // Option and pin are passed on as they are, even when the cast or the lookup gave
            // null.
            NY2BARule.PIN_TriggerMode_IR_Rule(option, pin);
        }
    }
}
