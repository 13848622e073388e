/*
 * Handles a change on the single pin named by Pin. The reset rule for that pin runs, then the
 * option-wide EdgeLoop rule.
 */
using Quaneno.Bin.Core.Options;
namespace Quaneno.QTone.Core.Rules
{
    /// <summary>
    /// PIN_TriggerFunction_Changed
    /// </summary>
    internal class NY2CARule_PIN_TriggerFunction_Changed : AbstractPinRule<PinTriggerFunciton>
    {
        public NY2CARule_PIN_TriggerFunction_Changed(QToneProject project) : base(project) { }

        public override void Excuse()
        {
            var option=Project.Option as NY2Option;
            // A missing key or a value that is not an NY2Pin gives null, and then neither rule
            // runs, even when the option is valid.
            var pin=Project.Pins.ContainsKey(Pin)?Project.Pins[Pin] as NY2Pin:null;

            if (option != null && pin != null)
            {
                NY2CARule.PIN_ResetOnOff_Rule(Project,option,pin);
                NY2CARule.OPTION_EdgeLoop_Rule(Project, option);
            }
        }
    }
}
